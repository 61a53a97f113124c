/*
 * Builds the frequency calibration grid: three header rows, then one row per frequency with its
 * value, Hz tolerance, a calibration cell and dB tolerance. Per-device blocks of channel columns,
 * optional distortion columns and an attenuator column follow. FillDeviationCells creates the
 * deviation and distortion cells and disables those outside a channel's frequency or distortion
 * range. It chains the deviation cells, and GenerateTable closes the chain into a ring. Only the
 * calibration cells in column 2 can be edited: OnCellBeginEdit keeps the edited cell, and
 * OnCellEndEdit parses the text, stores it and raises FrequencyCalibrationValueChanged on change.
 */
using BralaZo.Business.Measuring;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Measurement;

namespace BralaZo.Component
{
    public class FrequencyDataGridView : ExtendedDataGridView
    {
        /// <summary>
        /// Set by OnCellBeginEdit and read by OnCellEndEdit, so it holds the calibration cell of
        /// the edit in progress.
        /// </summary>
        private FrequencyCalibrationCell _currentlyEditedCell;

        /// <summary>
        /// Raised after an edit only when the calibration cell reports a changed value.
        /// </summary>
        public event EventHandler FrequencyCalibrationValueChanged;

        public FrequencyDataGridView(IBralaZoController controller) : base(controller)
        {
            // Row index 3 is the first frequency row below the three header rows.
            FirstStripedRow = 3;
        }

        protected override void GenerateTable(AudiometerCalibration setup)
        {
            Clear();

            // First 3 Rows and Columns are blank as they are used for device/frequency and measurement names
            for (int rowIndex = 0; rowIndex < 3; rowIndex++)
                Table.Rows.Add();

            // The four fixed columns and the frequency rows must exist first, because device
            // columns start at Table.Columns.Count and write into rows 3 + i.
            AddFrequencyColumns(setup.Frequencies);

            foreach (Device device in setup.Devices)
                AddDeviceColumns(device, setup.Frequencies);

            // Calibration cells are built after all device columns so each one can gather every
            // deviation cell in its row. Row 3 + i belongs to frequencies[i], the filter keeps the
            // cells whose measurement refers to that FrequencyData, and the result goes in column
            // 2.
            var i = 0;
            foreach (var frequency in setup.Frequencies)
            {
                var frequencyCalibrationCell = new FrequencyCalibrationCell(Table.Rows[3 + i].ItemArray.OfType<DeviationCell>().Where(c => ((FrequencyMeasurement) c.Measurement).Frequency == frequency).Select(c => c.Measurement).ToList());
                Table.Rows[3 + i][2] = frequencyCalibrationCell;
                i++;
            }

            // Only deviation cells are in the ring; distortion cells are linked only from their
            // neighbouring deviation cells and are not part of the ring. The last one points on to
            // the first cell, as the others point on to the next row.
            if (LastLinkedCell != null)
                LinkAfterLastCell(FirstCell);
            LastLinkedCell = null;
        }

        /// <summary>
        /// Links the cell after LastLinkedCell both ways. LastLinkedCell's distortion cell is
        /// pointed forward to the cell and back to its own deviation cell, so stepping from a
        /// distortion cell always lands on a deviation cell.
        /// </summary>
        private void LinkAfterLastCell(MeasurementCell next)
        {
            LastLinkedCell.NextCell = next;
            next.PreviousCell = LastLinkedCell;
            if (LastLinkedCell is DeviationCell cell && cell.DistortionCell != null)
            {
                cell.DistortionCell.NextCell = next;
                cell.DistortionCell.PreviousCell = LastLinkedCell;
            }
        }

        /// <summary>
        /// Column 2 is left empty in each frequency row; GenerateTable later fills it with that
        /// row's calibration cell.
        /// </summary>
        private void AddFrequencyColumns(List<FrequencyData> frequencies)
        {
            for (int colIndex = 0; colIndex < 4; colIndex++)
                Table.Columns.Add((string)null, typeof(object));

            Table.Rows[1].ItemArray = new object[] {
                Common.Language.Language.TableFrequency,
                Common.Language.Language.TableTolerance,
                Common.Language.Language.TableCalibration,
                Common.Language.Language.TableTolerance };
            Table.Rows[2].ItemArray = new object[] { "Hz", "± Hz", "Hz", "± dB" };

            foreach (FrequencyData frequency in frequencies)
                Table.Rows.Add(frequency.Value.ToDisplayString(), frequency.ToleranceHz.ToDisplayString(), null, frequency.ToleranceDb.ToDisplayString());

            ConnectedCells.Add(new CellRange(0, 0, 3, 0)); // Frequency, Hz, Tolerance

            BoldBorderedCells.Add(new CellRange(0, 1, 2, 2)); // Frequency
            BoldBorderedCells.Add(new CellRange(3, 1, 3, 2)); // Tolerance
            BoldBorderedCells.Add(new CellRange(0, 3, 2, 3 + frequencies.Count)); // Hz, HzTolerance, & dB
            BoldBorderedCells.Add(new CellRange(3, 3, 3, 3 + frequencies.Count)); // dbTolerance
        }
        
        /// <summary>
        /// Unlike the additional measurements grid, every tone measurement is included here. A
        /// device with no channel columns gets no attenuator column and no name. Example: one tone
        /// measurement with two channels, one of them with distortion, gives 3 columns, 4 with the
        /// attenuator, and the name in row 0 spans all four.
        /// </summary>
        private void AddDeviceColumns(Device device, List<FrequencyData> frequencies)
        {
            int startIndex = Table.Columns.Count; //save the column index of our first measurement cell
            int colCount = 0; //save how many columns this device generates

            foreach (ToneMeasurement toneMeasurement in device.ToneMeasurements)
                colCount += AddToneMeasurementColumns(device, toneMeasurement, frequencies);

            if (colCount == 0)
                return;

            AddAttenuatorColumn(device, frequencies);
            colCount++;

            Table.Rows[0][startIndex] = device.Name;
            
            ConnectedCells.Add(new CellRange(startIndex, 1, startIndex + colCount - 1, 1));
            ConnectedCells.Add(new CellRange(startIndex, 0, startIndex + colCount - 1, 0));

            BoldBorderedCells.Add(new CellRange(startIndex, 0, startIndex + colCount - 1, 2));
            BoldBorderedCells.Add(new CellRange(startIndex, 3, startIndex + colCount - 1, 3 + frequencies.Count));
        }

        /// <summary>
        /// Row 3 + i gets an AttenuatorCell over this device's deviation cells in that row, or is
        /// disabled when all of the device's deviation cells are disabled at that frequency. This
        /// must run after the device's channel columns are filled.
        /// </summary>
        private void AddAttenuatorColumn(Device device, List<FrequencyData> frequencies)
        {
            Table.Columns.Add((string)null, typeof(object));
            int colIndex = Table.Columns.Count - 1;
            Table.Rows[1][colIndex] = Common.Language.Language.TableAttenuator;

            ConnectedCells.Add(new CellRange(colIndex, 1, colIndex, 2));
            BoldBorderedCells.Add(new CellRange(colIndex, 3, colIndex, 3 + frequencies.Count));
            
            for (int i = 0; i < frequencies.Count; i++)
            {
                if (Table.Rows[3 + i].ItemArray.OfType<DeviationCell>().Any(c => ((FrequencyMeasurement)c.Measurement).Device == device))
                {
                    var attenuatorCell = new AttenuatorCell(Table.Rows[3 + i].ItemArray.OfType<DeviationCell>().Where(c => ((FrequencyMeasurement)c.Measurement).Device == device).Select(c => c.Measurement).ToList());
                    Table.Rows[3 + i][colIndex] = attenuatorCell;
                }
                else
                {
                    DisabledCells.Add(new CellRange(colIndex, 3 + i, colIndex, 3 + i));
                }
            }
        }

        /// <summary>
        /// Returns how many columns the tone measurement's channels added, distortion columns
        /// included, and writes the tone name in row 1 over that span.
        /// </summary>
        private int AddToneMeasurementColumns(Device device, ToneMeasurement toneMeasurement, List<FrequencyData> frequencies)
        {
            int startIndex = Table.Columns.Count; //save the column index of our first measurement cell
            int colCount = 0; //save how many columns this ToneMeasurement generates

            foreach (ChannelMeasurement channelMeasurement in toneMeasurement.ChannelMeasurements)
                colCount += AddMeasurementColumns(device, toneMeasurement, channelMeasurement, frequencies);

            if (colCount > 0)
            {
                Table.Rows[1][startIndex] = toneMeasurement.Name;
                ConnectedCells.Add(new CellRange(startIndex, 1, startIndex + colCount - 1, 1));
            }

            return colCount;
        }

        /// <summary>
        /// Returns 1, or 2 when the channel has distortion; the distortion column sits at
        /// columnIndex + 1, where FillDeviationCells writes its cells.
        /// </summary>
        private int AddMeasurementColumns(Device device, ToneMeasurement toneMeasurement, ChannelMeasurement channelMeasurement, List<FrequencyData> frequencies)
        {
            int colCount = 1; //normal measurements

            Table.Columns.Add((string)null, typeof(object));
            int columnIndex = Table.Columns.Count - 1;

            Table.Rows[2][columnIndex] = channelMeasurement.Name;

            // Distortion columns
            if (channelMeasurement.HasDistortion)
            {
                Table.Columns.Add((string)null, typeof(object));
                Table.Rows[2][columnIndex + 1] = Common.Language.Language.TableDistortion;

                colCount++; // Add 1 to the colCount for the distortion column
            }

            FillDeviationCells(columnIndex, device, toneMeasurement, channelMeasurement, frequencies);

            return colCount;
        }

        private void FillDeviationCells(int columnIndex, Device device, ToneMeasurement toneMeasurement, ChannelMeasurement channelMeasurement, List<FrequencyData> frequencies)
        {
            int i = 0;
            foreach (FrequencyData frequency in frequencies)
            {
                DeviationCell deviationCell = null;
                DistortionCell distortionCell = null;

                // Created even when the cells end up disabled, because the distortion check below
                // reads SupportsDistortion from it.
                var frequencyMeasurement = new FrequencyMeasurement(Controller, device, toneMeasurement, channelMeasurement, frequency);

                bool disabled = false;

                // The deviation Cell
                if (frequency.Value < channelMeasurement.MinFrequency || frequency.Value > channelMeasurement.MaxFrequency)
                {
                    // Disable Deviation and Distortion Cells if the frequency is outside range
                    disabled = true;
                    DisabledCells.Add(new CellRange(columnIndex, 3 + i, columnIndex, 3 + i));
                }
                else
                {
                    deviationCell = new DeviationCell(frequencyMeasurement);
                    Table.Rows[3 + i][columnIndex] = deviationCell;
                }
                
                // The distortion Cell
                if(channelMeasurement.HasDistortion)
                {
                    if (disabled || frequency.Value < channelMeasurement.MinDistortionFrequency || frequency.Value > channelMeasurement.MaxDistortionFrequency || !(bool)frequencyMeasurement[MeasurementInfo.SupportsDistortion])
                    {
                        // Disabled Distortion Cell if: disabled is true, frequency is outside distortion range, or the measurement doesn't support distortion
                        DisabledCells.Add(new CellRange(columnIndex + 1, 3 + i, columnIndex + 1, 3 + i));
                    }
                    else
                    {
                        // A distortion cell is only reached when disabled is false, so a deviation
                        // cell always exists for the assignment below.
                        distortionCell = new DistortionCell(frequencyMeasurement);
                        Table.Rows[3 + i][columnIndex + 1] = distortionCell;
                        deviationCell.DistortionCell = distortionCell;
                    }
                }

                if (deviationCell != null)
                {
                    // Things with a Distortion Cell are 2 columns wide
                    deviationCell.CellRange = distortionCell != null ? new CellRange(columnIndex, 3 + i, columnIndex + 1, 3 + i) : new CellRange(columnIndex, 3 + i, columnIndex, 3 + i);
                    // The distortion cell shares the two-column range of its deviation cell.
                    if (distortionCell != null)
                        distortionCell.CellRange = deviationCell.CellRange;

                    //connect cells
                    if (FirstCell == null)
                        FirstCell = deviationCell;
                    if (LastLinkedCell != null)
                        LinkAfterLastCell(deviationCell);
                    LastLinkedCell = deviationCell;
                }

                i++;
            }
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            // Every cell that does not hold a FrequencyCalibrationCell cancels the edit, so only
            // the calibration column can be edited.
            _currentlyEditedCell = this[e.ColumnIndex, e.RowIndex].Value as FrequencyCalibrationCell;
            if (_currentlyEditedCell == null)
            {
                e.Cancel = true;
                return;
            }
        }

        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            // Text that does not parse as a double in the current culture becomes null, and null
            // is passed to SetValue. Afterwards the grid value is set back to the cell object,
            // replacing the typed text.
            double value;
            double? nullableValue = null;

            //everything that is not a number should be cleared and throws an exception
            if (double.TryParse(this[e.ColumnIndex, e.RowIndex].Value.ToString(), out value))
                nullableValue = value;
            
            bool valueChanged = _currentlyEditedCell.SetValue(nullableValue);
            this[e.ColumnIndex, e.RowIndex].Value = _currentlyEditedCell;

            if (valueChanged)
                FrequencyCalibrationValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Follows NextCell until the channel measurement changes and selects the first linked cell
        /// of the next channel column, wrapping at the end of the ring. Distortion cells are not in
        /// the ring, so they are never selected here, and a walk from one starts at its deviation
        /// cell. With a single column the walk ends back at that start cell, which is selected.
        /// </summary>
        public void SelectNextChannelMeasurement()
        {
            var start = SelectedCell is DistortionCell ? SelectedCell.PreviousCell : SelectedCell;
            var currentCell = start;
            FrequencyMeasurement currentValue;
            FrequencyMeasurement nextValue;
            
            do
            {
                currentValue = (FrequencyMeasurement)currentCell.Measurement;
                currentCell = currentCell.NextCell;
                nextValue = (FrequencyMeasurement)currentCell.Measurement;
            } while (currentValue.ChannelMeasurement == nextValue.ChannelMeasurement && currentCell != start);

            //select value cell by default
            SelectedCell = currentCell;
        }

        /// <summary>
        /// Walks back and stops at the second channel change, then selects that cell's NextCell,
        /// the first linked cell of the previous channel column. Example: from any cell of column C
        /// in A, B, C, the walk stops on A's last cell and selects B's first cell. A walk from a
        /// distortion cell starts at its deviation cell. With a single column the walk ends back at
        /// that start cell and selects its NextCell.
        /// </summary>
        public void SelectPreviousChannelMeasurement()
        {
            var start = SelectedCell is DistortionCell ? SelectedCell.PreviousCell : SelectedCell;
            var currentCell = start;
            FrequencyMeasurement currentValue;
            FrequencyMeasurement nextValue;
            int channelChanges = 0;

            do
            {
                currentValue = (FrequencyMeasurement)currentCell.Measurement;
                currentCell = currentCell.PreviousCell;
                nextValue = (FrequencyMeasurement)currentCell.Measurement;

                if (currentValue.ChannelMeasurement != nextValue.ChannelMeasurement)
                    channelChanges++;

            } while ((currentValue.ChannelMeasurement == nextValue.ChannelMeasurement || channelChanges < 2) && currentCell != start);

            //select value cell by default
            SelectedCell = currentCell.NextCell;
        }

    }
}
