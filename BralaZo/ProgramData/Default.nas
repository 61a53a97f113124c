{
  "Commands": {
    "Nor140": [
      {
        "Command": "TC",
        "Value": "1",
        "Timeout": null,
        "IsCrucial": true
      },
      {
        "Command": "XC",
        "Value": "1",
        "Timeout": null,
        "IsCrucial": true
      }
    ],
    "Nor145": [],
    "Nor150": []
  },
  "MeasurementTypes": {
    "FrequencyMeasurements": true,
    "AdditionalMeasurements": true,
    "SystemcalibrationMeasurements": true,
    "LinearityMeasurement": true
  },
  "Devices": [
    {
      "Commands": {},
      "Name": "Headphones",
      "Info": "",
      "ToneMeasurements": [
        {
          "Commands": {},
          "Name": "Tone",
          "ChannelMeasurements": [
            {
              "Name": "Left",
              "MinFrequency": 125.0,
              "MaxFrequency": 8000.0,
              "HasDistortion": true,
              "CalculateActualFrequency": true,
              "MinDistortionFrequency": 125.0,
              "MaxDistortionFrequency": 4000.0,
              "FrequencyData": [],
              "AdditionalData": []
            },
            {
              "Name": "Right",
              "MinFrequency": 125.0,
              "MaxFrequency": 8000.0,
              "HasDistortion": true,
              "CalculateActualFrequency": true,
              "MinDistortionFrequency": 125.0,
              "MaxDistortionFrequency": 4000.0,
              "FrequencyData": [],
              "AdditionalData": []
            }
          ]
        },
        {
          "Commands": {},
          "Name": "Noise",
          "ChannelMeasurements": [
            {
              "Name": "Left",
              "MinFrequency": 125.0,
              "MaxFrequency": 8000.0,
              "HasDistortion": false,
              "CalculateActualFrequency": false,
              "MinDistortionFrequency": 0.0,
              "MaxDistortionFrequency": 0.0,
              "FrequencyData": [],
              "AdditionalData": []
            },
            {
              "Name": "Right",
              "MinFrequency": 125.0,
              "MaxFrequency": 8000.0,
              "HasDistortion": false,
              "CalculateActualFrequency": false,
              "MinDistortionFrequency": 0.0,
              "MaxDistortionFrequency": 0.0,
              "FrequencyData": [],
              "AdditionalData": []
            }
          ]
        }
      ],
      "AttenuatorData": [],
      "HasMicrophoneCorrection": false,
      "IsBoneConductor": false,
      "HasSystemCalibration": true,
      "SystemCalibration": null
    },
    {
      "Commands": {},
      "Name": "Bone conductor",
      "Info": "",
      "ToneMeasurements": [
        {
          "Commands": {},
          "Name": "Tone",
          "ChannelMeasurements": [
            {
              "Name": "Mastoid",
              "MinFrequency": 250.0,
              "MaxFrequency": 4000.0,
              "HasDistortion": true,
              "CalculateActualFrequency": false,
              "MinDistortionFrequency": 250.0,
              "MaxDistortionFrequency": 4000.0,
              "FrequencyData": [],
              "AdditionalData": []
            }
          ]
        }
      ],
      "AttenuatorData": [],
      "HasMicrophoneCorrection": false,
      "IsBoneConductor": true,
      "HasSystemCalibration": true,
      "SystemCalibration": null
    }
  ],
  "Frequencies": [
    {
      "Value": 125.0,
      "ToleranceHz": 1.25,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 250.0,
      "ToleranceHz": 2.5,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 500.0,
      "ToleranceHz": 5.0,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 750.0,
      "ToleranceHz": 7.5,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 1000.0,
      "ToleranceHz": 10.0,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 1500.0,
      "ToleranceHz": 15.0,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 2000.0,
      "ToleranceHz": 20.0,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 3000.0,
      "ToleranceHz": 30.0,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 4000.0,
      "ToleranceHz": 40.0,
      "ToleranceDb": 3.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 6000.0,
      "ToleranceHz": 60.0,
      "ToleranceDb": 5.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    },
    {
      "Value": 8000.0,
      "ToleranceHz": 80.0,
      "ToleranceDb": 5.0,
      "MaxDistortion": 2.5,
      "Calibration": null
    }
  ],
  "AdditionalMeasurements": [
    {
      "Name": "Speech",
      "Tolerance": 3.0,
      "ActiveToneMeasurements": [
        "Headphones_Tone"
      ],
      "Type": "Record"
    },
    {
      "Name": "Masking noise",
      "Tolerance": 5.0,
      "ActiveToneMeasurements": [
        "Headphones_Noise"
      ],
      "Type": "SoundPressureLevel"
    }
  ],
  "Linearity": {
    "Commands": {},
    "Levels": [
      50.0,
      60.0,
      70.0,
      80.0,
      90.0,
      100.0
    ],
    "ChannelMeasurements": [
      {
        "Name": "Left",
        "Data": [],
        "IsOk": false
      },
      {
        "Name": "Right",
        "Data": [],
        "IsOk": false
      }
    ]
  },
  "Info": {
    "Customer": "",
    "DeviceBrand": "",
    "DeviceType": "",
    "DeviceSerialNumber": "",
    "CertificateNumber": "",
    "MeasurementDate": null,
    "Notes": ""
  },
  "TemplateFileName": "Report.xltx",
  "FileVersion": 1
}
