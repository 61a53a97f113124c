/*
 * Loads, validates and saves the program's JSON settings, correction tables, hearing-level tables
 * and calibration setups, each held in its own IFile, and builds the measurement side once the
 * settings are known. Init must run first. It reads the settings, checks for a dongle and loads
 * both table files and the vendor file. It then creates the sound level meter and the
 * MeasurementController from the connection settings. The public properties read straight through
 * to the IFile data, so LoadSetup and SaveSettings change what they return at once, and every load
 * or save failure is rethrown as FileOperationException naming the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BralaZo.Business.Exceptions;
using BralaZo.Business.Measuring;
using BralaZo.Common;
using BralaZo.Common.Data;
using BralaZo.Common.Settings;
using BralaZo.IO.ErrorLogger;
using BralaZo.IO.Serialization;
using BralaZo.IO.SoundLevelMeter;
using BralaZo.IO.Verification;
using Version = BralaZo.Common.Data.Version;

namespace BralaZo.Business
{
    public class BralaZoController : IBralaZoController, IDisposable
    {
        /// <summary>
        /// Each IFile holds one deserialized document together with the path it came from; the
        /// properties below read its Data, so replacing Data changes them immediately.
        /// </summary>
        private readonly IFile _setupFile;
        private readonly IFile _correctionFile;
        private readonly IFile _hearingLevelFile;
        private readonly IFile _settingsFile;

        /// <summary>
        /// Each cast uses as, so a file whose Data is missing or of another type yields null
        /// instead of throwing; Init and LoadSetup rely on this null to detect a wrong file.
        /// </summary>
        public AudiometerCalibration CurrentSetup => _setupFile?.Data as AudiometerCalibration;
        public List<ValueTable> CorrectionTables => _correctionFile?.Data as List<ValueTable>;
        public List<ValueTable> HearingLevelTables => _hearingLevelFile?.Data as List<ValueTable>;
        public Settings Settings => _settingsFile?.Data as Settings;
        /// <summary>
        /// Strips folder and extension from the current setup path, so a setup at ...\Booth1.json
        /// gives Booth1.
        /// </summary>
        public string CurrentFileName => Path.GetFileNameWithoutExtension(_setupFile.FileName);
        public CultureInfo Language
        {
            get
            {
                // English is prepared first so that any failure below still returns it: a null
                // Settings before Init, or a code that CreateSpecificCulture rejects, lands in the
                // catch and leaves en in place.
                CultureInfo language = CultureInfo.CreateSpecificCulture("en");
                try
                {
                    string lang = Settings.Language;
                    // An empty language setting, which Validator allows, is also mapped to en.
                    if (lang.Length == 0)
                        lang = "en";

                    language = CultureInfo.CreateSpecificCulture(lang);
                }
                catch (Exception e)
                {
                    // Ignored
                }

                return language;
            }
        }

        /// <summary>
        /// Raised by SaveSettings after the new objects are in place but before any of them is
        /// written to disk.
        /// </summary>
        public event EventHandler SettingsUpdated;

        public Dictionary<string, string> VendorInfo { get; private set; }
        public IErrorLogger ErrorLogger { get; }
        /// <summary>
        /// Stays null until the last step of Init, so it is still unset whenever Init threw
        /// earlier.
        /// </summary>
        public IMeasurementController MeasurementController { get; private set; }

        public BralaZoController()
        {
            // Each JsonFile is given the type it deserializes into; both table files share
            // List<ValueTable>.
            _setupFile = new JsonFile(typeof(AudiometerCalibration));
            _correctionFile = new JsonFile(typeof(List<ValueTable>));
            _hearingLevelFile = new JsonFile(typeof(List<ValueTable>));
            _settingsFile = new JsonFile(typeof(Settings));
            // The error log path sits under the user's local application data folder and is
            // expanded once, here.
            ErrorLogger = new FileErrorLogger { FileName = Environment.ExpandEnvironmentVariables(GlobalVariables.ProgramDataFolderPath + GlobalVariables.ErrorLogFileName) };
        }

        public void Init()
        {
            // Settings are loaded first because the dongle message language, both table paths and
            // the meter type all come from them.
            string settingsPath = Environment.ExpandEnvironmentVariables(GlobalVariables.ProgramDataFolderPath + GlobalVariables.SettingsFileName);

            try
            {
                _settingsFile.Load(settingsPath);

                // Load can leave Data null or of another type; throwing here sends that case
                // through the same wrapping as a read, parse or validation error.
                if (Settings == null)
                    throw new Exception();

                Validator.Validate(Settings);
            }
            catch (Exception e)
            {
                // The wrapper keeps the original exception as its inner exception and adds the
                // file name, whichever step failed.
                throw new FileOperationException(_settingsFile.FileName, e);
            }

            string warningTitle = "Software protection dongle not found";
            string warningMessage = "The software is running in Demo Mode.";
            // Only the exact value de switches the dongle warning to German; every other language
            // keeps the English text.
            if (Settings.Language == "de")
            {
                warningTitle = "Softwareschutzdongle nicht gefunden";
                warningMessage = "Die Software läuft im Demo-Modus.";
            }
            
            // The result is not used here: without a matching dongle the warning is shown and
            // loading still continues.
            IsDongleOk(warningMessage, warningTitle);

            var correctionTablePath = Settings.Paths.CorrectionTables;
            var hearingLevelTablePath = Settings.Paths.HearingLevelTables;
            // The paths may contain variables such as %localappdata%; Validator has already
            // ensured that both are non-null, which ExpandEnvironmentVariables needs.
            correctionTablePath = Environment.ExpandEnvironmentVariables(correctionTablePath);
            hearingLevelTablePath = Environment.ExpandEnvironmentVariables(hearingLevelTablePath);

            try
            {
                _correctionFile.Load(correctionTablePath);

                if (CorrectionTables == null)
                    throw new Exception();

                Validator.Validate(CorrectionTables);
            }
            catch (Exception e)
            {
                throw new FileOperationException(_correctionFile.FileName, e);
            }

            try
            {
                _hearingLevelFile.Load(hearingLevelTablePath);

                if (HearingLevelTables == null)
                    throw new Exception();

                Validator.Validate(HearingLevelTables);
            }
            catch (Exception e)
            {
                throw new FileOperationException(_hearingLevelFile.FileName, e);
            }

            var vendorFile = new JsonFile(typeof(Dictionary<string, string>));
            try
            {
                // The vendor file lies in the program's base directory and is named Vendor, with
                // no extension.
                vendorFile.Load(AppDomain.CurrentDomain.BaseDirectory + "\\" + GlobalVariables.VendorInfoFileName);
                VendorInfo = (Dictionary<string, string>)vendorFile.Data;
            }
            catch (Exception e)
            {
                throw new FileOperationException(vendorFile.FileName, e);
            }

            // The meter type comes from the connection settings, so this step must follow the
            // settings load. The communication controller wraps the meter, and the measurement
            // controller receives both it and this controller.
            ISoundLevelMeter soundLevelMeter = SoundLevelMeterFactory.CreateSoundLevelMeter(Settings.Connection.MeasuringDevice);
            MeasurementController = new MeasurementController(this, new CommunicationController(this, soundLevelMeter));
        }
        public bool IsDongleOk(string warningMessage, string warningTitle)
        {
            var runningProgramVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion.Split('.').Select(int.Parse).ToArray();
            short compareVersion = (short)(runningProgramVersion[0] * 100 + runningProgramVersion[1]);
            var connectedDongles = DongleAccessor.GetDongles();

            bool requiredDongleFound = false;
            foreach (DongleAccessor connectedDongle in connectedDongles)
            {
                int[] data = connectedDongle.ReadData();
                // The checks short-circuit in order serial number, software identifier, version;
                // the first dongle that passes all three ends the search, and the remaining
                // dongles are not read.
                if (connectedDongle.CheckSerialNumber(data) && connectedDongle.CheckSoftware(data, "Acal") && connectedDongle.CheckVersion(data, compareVersion))
                {
                    requiredDongleFound = true;
                    break;
                }
            }

            if (requiredDongleFound)
            {
                return true;
            }
            else
            {
                // MessageBox blocks until the user closes it, so Init waits here when no dongle
                // matches.
                MessageBox.Show(warningMessage, warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }
        public void SaveSetup(string fileName = null)
        {
            try
            {
                // Without a name the setup is written back to its current file; with one,
                // variables in the name are expanded and SaveAs writes to that path.
                if (fileName == null)
                {
                    _setupFile.Save();
                }
                else
                {
                    fileName = Environment.ExpandEnvironmentVariables(fileName);
                    _setupFile.SaveAs(fileName);
                }
            }
            catch (Exception e)
            {
                throw new FileOperationException(_setupFile?.FileName, e);
            }
        }
        public void LoadSetup(string fileName)
        {
            // Name and data are kept so that a failed load can put the previous setup back and
            // CurrentSetup never points to a half-loaded file.
            string fileNameBackup = _setupFile.FileName;
            object dataBackup = _setupFile.Data;

            try
            {
                _setupFile.Load(Environment.ExpandEnvironmentVariables(fileName));
                // If the file does not deserialize to an AudiometerCalibration, CurrentSetup is
                // null and Validate throws on it, so that case also rolls back.
                Validator.Validate(CurrentSetup);
            }
            catch (Exception e)
            {
                _setupFile.RestoreBackup(dataBackup);
                _setupFile.FileName = fileNameBackup;
                // The error reports the name as it was passed in, before variable expansion.
                throw new FileOperationException(fileName, e);
            }
        }
        public void SaveSettings(Settings settings, List<ValueTable> correctionTables, List<ValueTable> hearingLevelTables)
        {
            // Data is replaced in memory and listeners are notified before any write, so after a
            // later save failure the new values stay in use even though they are not on disk.
            _settingsFile.Data = settings;
            _correctionFile.Data = correctionTables;
            _hearingLevelFile.Data = hearingLevelTables;
            SettingsUpdated?.Invoke(this, EventArgs.Empty);

            // Files are written in the order settings, correction tables, hearing-level tables;
            // the first failure stops the rest, and files written before it stay saved.
            try
            {
                _settingsFile.Save();
            }
            catch (Exception e)
            {
                throw new FileOperationException(_settingsFile?.FileName, e);
            }
            try
            {
                _correctionFile.Save();
            }
            catch (Exception e)
            {
                throw new FileOperationException(_correctionFile?.FileName, e);
            }
            try
            {
                _hearingLevelFile.Save();
            }
            catch (Exception e)
            {
                throw new FileOperationException(_hearingLevelFile?.FileName, e);
            }
        }
        public void Dispose()
        {
            // Only the measurement controller is released; it is null if Init never finished.
            MeasurementController?.Dispose();
        }
    }
}
