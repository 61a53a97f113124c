/*
 * Builds a read-only grid with a label column and one column per device that has system
 * calibration; each column shows the device name above a single deviation cell. The cells are
 * linked into a ring in device order, which SelectNextDevice and SelectPreviousDevice step
 * through.
 */
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Business.Measuring;
using BralaZo.Common.Data;

namespace BralaZo.Component
{
    public class SystemCalibrationDataGridView : ExtendedDataGridView
    {
        public SystemCalibrationDataGridView(IBralaZoController controller) : base(controller)
        {
        }

        protected override void GenerateTable(AudiometerCalibration setup)
        {
            Clear();

            // Column 0 holds the labels: row 0 stays empty and row 1 carries the system
            // calibration text.
            Table.Columns.Add((string)null, typeof(object));
            Table.Rows.Add();
            Table.Rows.Add(Common.Language.Language.SystemCalibration);
            // columnIndex starts at 0 and is advanced before each device column is filled, so it
            // always equals the index of the column just added.
            int columnIndex = Table.Columns.Count - 1;

            foreach (Device device in setup.Devices)
            {
                // Devices without system calibration get no column, so column positions need not
                // match device positions in setup.Devices.
                if (device.HasSystemCalibration)
                {
                    Table.Columns.Add((string)null, typeof(object));
                    columnIndex++;

                    var deviceSystemCalibrationMeasurement = new SystemCalibrationMeasurement(Controller, device);

                    Table.Rows[0][columnIndex] = device.Name;

                    var deviceCell = new DeviationCell(deviceSystemCalibrationMeasurement);
                    deviceCell.CellRange = new CellRange(columnIndex, 1, columnIndex, 1);

                    Table.Rows[1][columnIndex] = deviceCell;

                    //connect cells
                    if (FirstCell == null)
                        FirstCell = deviceCell;
                    if (LastLinkedCell != null)
                    {
                        LastLinkedCell.NextCell = deviceCell;
                        deviceCell.PreviousCell = LastLinkedCell;
                    }

                    LastLinkedCell = deviceCell;
                }
            }

            // Closing the chain lets navigation wrap from the last device to the first; with no
            // calibrated device, LastLinkedCell is null and no ring is formed.
            if (LastLinkedCell != null)
            {
                LastLinkedCell.NextCell = FirstCell;
                FirstCell.PreviousCell = LastLinkedCell;
            }
            LastLinkedCell = null;

            // Bold borders frame the header row and the value row from column 1 to the last
            // column, and the label column separately.
            BoldBorderedCells.Add(new CellRange(1, 0, Table.Columns.Count - 1, 0));
            BoldBorderedCells.Add(new CellRange(1, 1, Table.Columns.Count - 1, 1));
            BoldBorderedCells.Add(new CellRange(0, 0, 0, 1));
        }

        /// <summary>
        /// Each device owns exactly one cell, so the selected cell's NextCell belongs to the next
        /// device in the ring. That cell is selected, and after the last device the ring wraps to
        /// the first. With a single device the ring is that one cell, which stays selected.
        /// </summary>
        public void SelectNextDevice()
        {
            SystemCalibrationMeasurement currentValue;
            SystemCalibrationMeasurement nextValue;
            MeasurementCell currentCell = SelectedCell;

            do
            {
                currentValue = (SystemCalibrationMeasurement)currentCell.Measurement;
                currentCell = currentCell.NextCell;
                nextValue = (SystemCalibrationMeasurement)currentCell.Measurement;
            } while (currentValue.Device == nextValue.Device && currentCell != SelectedCell);

            //select value cell by default
            SelectedCell = currentCell;
        }

        /// <summary>
        /// Mirrors SelectNextDevice through PreviousCell, wrapping from the first device to the
        /// last.
        /// </summary>
        public void SelectPreviousDevice()
        {
            SystemCalibrationMeasurement currentValue;
            SystemCalibrationMeasurement nextValue;
            MeasurementCell currentCell = SelectedCell;

            do
            {
                currentValue = (SystemCalibrationMeasurement)currentCell.Measurement;
                currentCell = currentCell.PreviousCell;
                nextValue = (SystemCalibrationMeasurement)currentCell.Measurement;
            } while (currentValue.Device == nextValue.Device && currentCell != SelectedCell);

            //select value cell by default
            SelectedCell = currentCell;
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            // should be impossible, as there are no editable cells at the moment
            e.Cancel = true;
        }
    }
}
