/*
 * Fills a workbook template with a calibration report, saves it to a new file and then opens that
 * file through the shell. ExportData loads the template into an in-memory EPPlus package. It
 * writes the scalar report fields into workbook-level named ranges and lists the used devices
 * under a named start cell. It then passes each data worksheet the template contains to its own
 * writer. Each writer puts a fixed label block on the left, then moves a column cursor right per
 * device, channel, distortion column and attenuator column, while a row cursor returns to fixed
 * header rows. Values are matched to labels by display-name strings, so a missing entry leaves an
 * empty cell.
 */
using System;
using System.IO;
using System.Linq;
using BralaZo.Common.Data;
using BralaZo.Common.Language;
using BralaZo.Common.Extensions;
using BralaZo.Common.Settings;
using OfficeOpenXml;

namespace BralaZo.IO.Export
{
    public static class ExcelExporter
    {
        /// <summary>
        /// The template is only read; the result goes to fileName. Any named range or worksheet the
        /// template lacks is skipped, so a template may hold any subset of the report.
        /// </summary>
        public static void ExportData(string templateFileName, string fileName, AudiometerCalibration setup, Settings settings)
        {
            var templateFile = new FileInfo(templateFileName);
            var newFile = new FileInfo(fileName);

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                // FileShare.ReadWrite lets the template be read even while another program has it
                // open for writing. The stream is disposed as soon as Load returns.
                using (var fs = new FileStream(templateFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    excelPackage.Load(fs);

                var names = excelPackage.Workbook.Names;

                // Write setup info
                if (names.ContainsKey("Client"))
                    names["Client"].Value = setup.Info.Customer;

                if (names.ContainsKey("Date"))
                    names["Date"].Value = setup.Info.MeasurementDate;

                if (names.ContainsKey("Brand"))
                    names["Brand"].Value = setup.Info.DeviceBrand;

                if (names.ContainsKey("Type"))
                    names["Type"].Value = setup.Info.DeviceType;

                if (names.ContainsKey("SerialNumber"))
                    names["SerialNumber"].Value = setup.Info.DeviceSerialNumber;

                if (names.ContainsKey("CertificateNumber"))
                    names["CertificateNumber"].Value = setup.Info.CertificateNumber;

                if (names.ContainsKey("Remarks"))
                    names["Remarks"].Value = setup.Info.Notes;

                if (names.ContainsKey("LinearityFrequency"))
                    names["LinearityFrequency"].Value = settings.Linearity.Frequency;

                if (names.ContainsKey("UsedDevices"))
                {
                    // Only the start cell of the range counts. Devices go down its column, one per
                    // row, however large the range is, and overwrite whatever lies below.
                    var startCell = names["UsedDevices"];
                    var worksheet = startCell.Worksheet;
                    var row = startCell.Start.Row;

                    foreach (var device in setup.Devices)
                    {
                        worksheet.Cells[row, startCell.Start.Column].Value = device.Info;
                        row++;
                    }
                }
                
                // Write measured data
                var worksheets = excelPackage.Workbook.Worksheets;
                // The Worksheets indexer returns null for a name the workbook lacks, which the
                // null checks below rely on.
                var frequencyWorksheet = worksheets["FrequencyData"];
                var additionalWorksheet = worksheets["AdditionalData"];
                var systemCalibrationWorksheet = worksheets["SystemCalibrationData"];
                var linearityWorksheet = worksheets["LinearityData"];

                if (frequencyWorksheet != null)
                    WriteFrequency(setup, frequencyWorksheet);

                if (additionalWorksheet != null)
                    WriteAdditional(setup, additionalWorksheet);

                if (systemCalibrationWorksheet != null)
                    WriteSystemCalibration(setup, systemCalibrationWorksheet);

                if (linearityWorksheet != null)
                    WriteLinearity(setup, linearityWorksheet);

                excelPackage.SaveAs(newFile);
            }

            // Opens the saved file in the program associated with its extension. This runs after
            // the package is disposed, so the file has already been written.
            fileName.OpenDocument();
        }

        /// <summary>
        /// Columns 1 to 4 hold frequency, tolerance, calibration and tolerance in dB, with headers
        /// in row 2, units in row 3 and one frequency per row from row 4. Each device's columns
        /// follow to the right.
        /// </summary>
        private static void WriteFrequency(AudiometerCalibration setup, ExcelWorksheet worksheet)
        {
            int startColumn = 1;
            int row = 2;

            // Write frequency list
            worksheet.Cells[row, startColumn].Value = Language.TableFrequency;
            worksheet.Cells[row, startColumn + 1].Value = Language.TableTolerance;
            worksheet.Cells[row, startColumn + 2].Value = Language.TableCalibration;
            worksheet.Cells[row, startColumn + 3].Value = Language.TableTolerance;
            row++;
            worksheet.Cells[row, startColumn].Value = "Hz";
            worksheet.Cells[row, startColumn + 1].Value = "± Hz";
            worksheet.Cells[row, startColumn + 2].Value = "Hz";
            worksheet.Cells[row, startColumn + 3].Value = "± dB";
            row++;

            foreach (var frequency in setup.Frequencies)
            {
                worksheet.Cells[row, startColumn].Value = frequency.Value;
                worksheet.Cells[row, startColumn + 1].Value = frequency.ToleranceHz;
                worksheet.Cells[row, startColumn + 2].Value = frequency.Calibration;
                worksheet.Cells[row, startColumn + 3].Value = frequency.ToleranceDb;
                row++;
            }

            // Measured data starts at column 5, just right of the four label columns.
            startColumn += 4;
            
            // Write measured data
            foreach (var device in setup.Devices)
            {
                // Every device restarts at row 1. The device name goes in row 1, the measurement
                // name in row 2, the channel name in row 3 and the values from row 4, so each
                // value sits on the row of its frequency.
                row = 1;
                
                // Device name
                worksheet.Cells[row, startColumn].Value = device.Name;
                row++;

                foreach (var measurement in device.ToneMeasurements)
                {
                    // Measurement name
                    worksheet.Cells[row, startColumn].Value = measurement.Name;
                    row++;

                    foreach (var channelMeasurement in measurement.ChannelMeasurements)
                    {
                        // Channel name
                        worksheet.Cells[row, startColumn].Value = channelMeasurement.Name;
                        if (channelMeasurement.HasDistortion)
                            worksheet.Cells[row, startColumn + 1].Value = Language.TableDistortion;

                        row++;

                        foreach (FrequencyData frequency in setup.Frequencies)
                        {
                            // The lookup matches the frequency's display string against the data
                            // name and takes only the first match. A missing frequency writes
                            // null, so the cell stays empty.
                            var data = channelMeasurement.FrequencyData.FirstOrDefault(d => d.Name.Equals(frequency.Value.ToDisplayString()));
                            worksheet.Cells[row, startColumn].Value = data?.Value;

                            if (channelMeasurement.HasDistortion)
                                worksheet.Cells[row, startColumn + 1].Value = data?.Distortion;

                            row++;
                        }

                        // A channel with distortion uses two columns, value then distortion.
                        // Example: one measurement with channels A (distortion) and B puts A in
                        // columns 5 and 6, B in 7 and the attenuator in 8.
                        if (channelMeasurement.HasDistortion)
                            startColumn++;

                        startColumn++;
                        // Row returns to 3 so the next channel's name lines up with the previous
                        // one. The measurement name is written only above its first channel
                        // column, and the device name only above its first column.
                        row = 3;
                    }

                    row = 2;
                }
                
                // The attenuator column follows the device's last channel column. Its header goes
                // in row 3 and its values are aligned with the frequency rows.
                row = 3;
                worksheet.Cells[row, startColumn].Value = Language.TableAttenuator;
                row = 4;
                foreach (FrequencyData frequency in setup.Frequencies)
                {
                    var attenuatorData = device.AttenuatorData.FirstOrDefault(d => d.Name.Equals(frequency.Value.ToDisplayString()));
                    worksheet.Cells[row, startColumn].Value = attenuatorData?.Value;
                    row++;
                }

                startColumn++;
            }
        }

        /// <summary>
        /// Follows the same layout as WriteFrequency, with extra measurements in place of
        /// frequencies. In the label block only the name in column 1 and the tolerance in column 4
        /// are written; columns 2 and 3 keep their template content.
        /// </summary>
        private static void WriteAdditional(AudiometerCalibration setup, ExcelWorksheet worksheet)
        {
            int startColumn = 1;
            int row = 2;

            // Write data list
            worksheet.Cells[row, startColumn + 3].Value = Language.TableTolerance;
            row++;
            worksheet.Cells[row, startColumn + 3].Value = "± dB";
            row++;

            foreach (var extraMeasurement in setup.AdditionalMeasurements)
            {
                worksheet.Cells[row, startColumn].Value = extraMeasurement.Name;
                worksheet.Cells[row, startColumn + 3].Value = extraMeasurement.Tolerance;
                row++;
            }

            startColumn += 4;
            
            // Write measured data
            foreach (var device in setup.Devices)
            {
                row = 1;

                // Device name
                worksheet.Cells[row, startColumn].Value = device.Name;
                row++;

                foreach (var measurement in device.ToneMeasurements)
                {
                    // Measurement name
                    worksheet.Cells[row, startColumn].Value = measurement.Name;
                    row++;

                    foreach (var channelMeasurement in measurement.ChannelMeasurements)
                    {
                        // Channel name
                        worksheet.Cells[row, startColumn].Value = channelMeasurement.Name;
                        // A distortion column is headed here and skipped below, but no distortion
                        // values are written on this sheet. The column step matches
                        // WriteFrequency, so each channel lands in the same column on both sheets.
                        if (channelMeasurement.HasDistortion)
                            worksheet.Cells[row, startColumn + 1].Value = Language.TableDistortion;

                        row++;

                        foreach (ExtraMeasurement extraMeasurement in setup.AdditionalMeasurements)
                        {
                            // The lookup matches the extra measurement's name exactly, and only
                            // the first match is used. A missing entry writes null.
                            var data = channelMeasurement.AdditionalData.FirstOrDefault(d => d.Name.Equals(extraMeasurement.Name));
                            worksheet.Cells[row, startColumn].Value = data?.Value;

                            row++;
                        }

                        if (channelMeasurement.HasDistortion)
                            startColumn++;

                        startColumn++;
                        row = 3;
                    }

                    row = 2;
                }

                row = 3;
                worksheet.Cells[row, startColumn].Value = Language.TableAttenuator;
                row = 4;
                foreach (var extraMeasurement in setup.AdditionalMeasurements)
                {
                    // Attenuator values are matched by the extra measurement's name here, while
                    // WriteFrequency matches frequency display strings in the same AttenuatorData
                    // list.
                    var attenuatorData = device.AttenuatorData.FirstOrDefault(d => d.Name.Equals(extraMeasurement.Name));
                    worksheet.Cells[row, startColumn].Value = attenuatorData?.Value;
                    row++;
                }

                startColumn++;
            }
        }

        /// <summary>
        /// Devices without system calibration are skipped without leaving a gap, so the columns are
        /// packed from column 1. Names go in row 1 and values in row 2.
        /// </summary>
        private static void WriteSystemCalibration(AudiometerCalibration setup, ExcelWorksheet worksheet)
        {
            int startColumn = 1;
            int row = 1;

            foreach (var device in setup.Devices)
            {
                if (!device.HasSystemCalibration)
                    continue;

                worksheet.Cells[row, startColumn].Value = device.Name;
                worksheet.Cells[row + 1, startColumn].Value = device.SystemCalibration;
                startColumn++;
            }
        }

        /// <summary>
        /// Column 1 holds the channel names from row 2 down, and column 2 holds their pass/fail
        /// text under an OK header. Each linearity level then gets its own column from column 3,
        /// with the level in row 1 and the channel values below it in the same row order.
        /// </summary>
        private static void WriteLinearity(AudiometerCalibration setup, ExcelWorksheet worksheet)
        {
            int startColumn = 1;
            int row = 2;

            // Write data list
            foreach (var channelMeasurement in setup.Linearity.ChannelMeasurements)
            {
                worksheet.Cells[row, startColumn].Value = channelMeasurement.Name;
                worksheet.Cells[row, startColumn + 1].Value = channelMeasurement.IsOk ? Language.LinearityPassedYes : Language.LinearityPassedNo;
                row++;
            }

            startColumn++;
            row = 1;
            worksheet.Cells[row, startColumn].Value = "OK";
            startColumn++;
            
            // Write measured data
            foreach (var level in setup.Linearity.Levels)
            {
                worksheet.Cells[row, startColumn].Value = level;

                foreach (var channelMeasurement in setup.Linearity.ChannelMeasurements)
                {
                    // Row is incremented before each write, so the first channel lands in row 2,
                    // beside its name in column 1.
                    row++;
                    var data = channelMeasurement.Data.FirstOrDefault(d => d.Name.Equals(level.ToDisplayString()));
                    worksheet.Cells[row, startColumn].Value = data?.Value;
                }

                // Returns row to 1 for the next level's header. Example: with three channels the
                // writes go to rows 2, 3 and 4, and 4 minus 3 gives 1.
                row -= setup.Linearity.ChannelMeasurements.Count;
                startColumn++;
            }
        }
    }
}
