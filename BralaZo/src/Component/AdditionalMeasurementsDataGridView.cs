/*
 * Builds a read-only grid of additional measurements: three header rows, then one row per extra
 * measurement with its name and ± dB tolerance, then a block of columns for each device. Each
 * block has one column per channel measurement of every tone measurement that some extra
 * measurement activates, plus an attenuator column. FillDeviationCells threads each created
 * deviation cell into a doubly linked chain, and GenerateTable closes that chain into a ring. The
 * ring runs device by device, tone by tone, column by column and row by row, and the next and
 * previous channel navigation walks it. All editing is cancelled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Business.Measuring;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using AdditionalMeasurement = BralaZo.Business.Measuring.AdditionalMeasurement;

namespace BralaZo.Component
{
    public class AdditionalMeasurementsDataGridView : ExtendedDataGridView
    {
        public AdditionalMeasurementsDataGridView(IBralaZoController controller) : base(controller)
        {
            // Row index 3 is the first data row; rows 0 to 2 hold the device, tone and channel
            // names.
            FirstStripedRow = 3;
        }

        protected override void GenerateTable(AudiometerCalibration setup)
        {
            Clear();

            // First 3 Rows a blank as they are used for device and measurement names
            for (int rowIndex = 0; rowIndex < 3; rowIndex++)
                Table.Rows.Add();

            // The fixed columns and the extra measurement rows must exist first, because device
            // columns start at Table.Columns.Count and write into rows 3 + i.
            AddAdditionalMeasurementColumns(setup.AdditionalMeasurements);

            foreach (Device device in setup.Devices)
                AddDeviceColumns(device, setup.AdditionalMeasurements);

            // Joining LastLinkedCell to FirstCell makes the chain a ring, so navigation wraps from
            // the last cell to the first. If no deviation cell was created, LastLinkedCell is null
            // and no ring is formed.
            if (LastLinkedCell != null)
            {
                LastLinkedCell.NextCell = FirstCell;
                FirstCell.PreviousCell = LastLinkedCell;
            }
            // Reset so that a later build does not link its first cell onto this table's last
            // cell.
            LastLinkedCell = null;
        }

        /// <summary>
        /// Row 3 + i belongs to extra[i], an index that FillDeviationCells and AddAttenuatorColumn
        /// rely on.
        /// </summary>
        private void AddAdditionalMeasurementColumns(List<ExtraMeasurement> extra)
        {
            for (int colIndex = 0; colIndex < 2; colIndex++)
                Table.Columns.Add((string)null, typeof(object));

            Table.Rows[1].ItemArray = new object[] { null, Common.Language.Language.TableTolerance };
            Table.Rows[2].ItemArray = new object[] { null, "± dB" };

            foreach (var extraMeasurement in extra)
            {
                // Only two columns exist yet, so each row gets just its name and tolerance; device
                // columns added later extend these rows with empty values.
                Table.Rows.Add(extraMeasurement.Name, extraMeasurement.Tolerance.ToDisplayString());
            }


            ConnectedCells.Add(new CellRange(0, 0, 1, 0));
            BoldBorderedCells.Add(new CellRange(0, 1, 0, 2));
            BoldBorderedCells.Add(new CellRange(1, 1, 1, 2));

            BoldBorderedCells.Add(new CellRange(0, 3, 0, 3 + extra.Count));
            BoldBorderedCells.Add(new CellRange(1, 3, 1, 3 + extra.Count));
        }

        /// <summary>
        /// Returns without adding anything when none of the device's tone measurements yields a
        /// column. Example: two active tone measurements with two channels each give colCount 4,
        /// the attenuator makes it 5, and the device name in row 0 spans startIndex to startIndex +
        /// 4.
        /// </summary>
        private void AddDeviceColumns(Device device, List<ExtraMeasurement> extra)
        {
            int startIndex = Table.Columns.Count;
            int colCount = 0;

            foreach (ToneMeasurement toneMeasurement in device.ToneMeasurements)
            {
                // A tone measurement is shown only if at least one extra measurement lists the
                // device name and tone measurement name, joined by an underscore, among its active
                // tone measurements.
                if (extra.Any(a => a.ActiveToneMeasurements.Contains(device.Name + "_" + toneMeasurement.Name)))
                    colCount += AddToneMeasurementColumns(device, toneMeasurement, extra);
            }

            if (colCount == 0)
                return;

            AddAttenuatorColumn(device, extra);
            colCount++;

            Table.Rows[0][startIndex] = device.Name;

            ConnectedCells.Add(new CellRange(startIndex, 1, startIndex + colCount - 1, 1));
            ConnectedCells.Add(new CellRange(startIndex, 0, startIndex + colCount - 1, 0));

            BoldBorderedCells.Add(new CellRange(startIndex, 0, startIndex + colCount - 1, 2));
            BoldBorderedCells.Add(new CellRange(startIndex, 3, startIndex + colCount - 1, 3 + extra.Count));
        }

        /// <summary>
        /// The cell in row 3 + i aggregates this device's cells in that row, or is disabled when
        /// none of the device's tone measurements is active for extra[i].
        /// </summary>
        private void AddAttenuatorColumn(Device device, List<ExtraMeasurement> extra)
        {
            Table.Columns.Add((string)null, typeof(object));
            int colIndex = Table.Columns.Count - 1;
            Table.Rows[1][colIndex] = Common.Language.Language.TableAttenuator;

            ConnectedCells.Add(new CellRange(colIndex, 1, colIndex, 2));
            BoldBorderedCells.Add(new CellRange(colIndex, 3, colIndex, 3 + extra.Count));

            int i = 0;
            foreach (ExtraMeasurement extraMeasurement in extra)
            {
                if (device.ToneMeasurements.Any(t => extraMeasurement.ActiveToneMeasurements.Contains(device.Name + "_" + t.Name)))
                {
                    // Collects the measurements of the deviation cells already in this row that
                    // belong to the device, so this method must run after the device's channel
                    // columns are filled.
                    var attenuatorCell = new AttenuatorCell(Table.Rows[3 + i].ItemArray.OfType<DeviationCell>().Where(c => ((AdditionalMeasurementBase)c.Measurement).Device == device).Select(c => c.Measurement).ToList());
                    Table.Rows[3 + i][colIndex] = attenuatorCell;
                }
                else
                {
                    DisabledCells.Add(new CellRange(colIndex, 3 + i, colIndex, 3 + i));
                }
                i++;
            }
        }

        /// <summary>
        /// Writes the tone name in row 1 as a joined range over its channel columns, but only when
        /// at least one was added, and returns that column count.
        /// </summary>
        private int AddToneMeasurementColumns(Device device, ToneMeasurement toneMeasurement, List<ExtraMeasurement> extra)
        {
            int startIndex = Table.Columns.Count; //save the column index of our first measurement cell
            int colCount = 0; //save how many columns this ToneMeasurement generates

            foreach (ChannelMeasurement channelMeasurement in toneMeasurement.ChannelMeasurements)
                colCount += AddMeasurementColumns(device, toneMeasurement, channelMeasurement, extra);

            if (colCount > 0)
            {
                Table.Rows[1][startIndex] = toneMeasurement.Name;
                ConnectedCells.Add(new CellRange(startIndex, 1, startIndex + colCount - 1, 1));
            }

            return colCount;
        }

        private int AddMeasurementColumns(Device device, ToneMeasurement toneMeasurement, ChannelMeasurement channelMeasurement, List<ExtraMeasurement> extra)
        {
            int colCount = 1; //normal measurements (additional measurements do never have a distortion value)

            Table.Columns.Add((string)null, typeof(object));
            int columnIndex = Table.Columns.Count - 1;

            Table.Rows[2][columnIndex] = channelMeasurement.Name;

            FillDeviationCells(columnIndex, device, toneMeasurement, channelMeasurement, extra);

            return colCount;
        }

        /// <summary>
        /// For each extra measurement row, creates an AdditionalRecordMeasurement for the Record
        /// type and an AdditionalMeasurement otherwise. When the tone measurement is not active for
        /// that extra measurement, the cell is disabled instead.
        /// </summary>
        private void FillDeviationCells(int columnIndex, Device device, ToneMeasurement toneMeasurement, ChannelMeasurement channelMeasurement, List<ExtraMeasurement> extra)
        {
            int i = 0;
            foreach (var extraMeasurement in extra)
            {
                DeviationCell deviationCell = null;
                if (extraMeasurement.ActiveToneMeasurements.Contains(device.Name + "_" + toneMeasurement.Name))
                {
                    AdditionalMeasurementBase measurement;
                    if (extraMeasurement.Type == ExtraMeasurementType.Record)
                        measurement = new AdditionalRecordMeasurement(Controller, device, toneMeasurement, channelMeasurement, extraMeasurement);
                    else
                        measurement = new AdditionalMeasurement(Controller, device, toneMeasurement, channelMeasurement, extraMeasurement);

                    deviationCell = new DeviationCell(measurement)
                    {
                        CellRange = new CellRange(columnIndex, 3 + i, columnIndex, 3 + i)
                    };
                }
                else
                {
                    DisabledCells.Add(new CellRange(columnIndex, 3 + i, columnIndex, 3 + i));
                }

                // The first created cell becomes FirstCell, and each later one is linked both
                // ways to LastLinkedCell, so the chain follows creation order: down the rows of a
                // column, then on to the next column.
                if (deviationCell != null)
                {
                    Table.Rows[3 + i][columnIndex] = deviationCell;

                    //connect cells
                    if (FirstCell == null)
                        FirstCell = deviationCell;
                    if (LastLinkedCell != null)
                    {
                        LastLinkedCell.NextCell = deviationCell;
                        deviationCell.PreviousCell = LastLinkedCell;
                    }
                    LastLinkedCell = deviationCell;
                }

                i++;
            }
        }

        /// <summary>
        /// Follows NextCell until the channel measurement changes and selects that cell, the first
        /// linked cell of the next channel column; from the last column the ring wraps to the
        /// first; with a single column the walk ends back at SelectedCell, which stays selected.
        /// SelectedCell must be a linked cell, since its Measurement is cast to
        /// AdditionalMeasurementBase.
        /// </summary>
        public void SelectNextChannelMeasurement()
        {
            var currentCell = SelectedCell;
            AdditionalMeasurementBase currentValue;
            AdditionalMeasurementBase nextValue;
            do
            {
                currentValue = (AdditionalMeasurementBase)currentCell.Measurement;
                currentCell = currentCell.NextCell;
                nextValue = (AdditionalMeasurementBase)currentCell.Measurement;
            } while (currentValue.ChannelMeasurement == nextValue.ChannelMeasurement && currentCell != SelectedCell);

            //select value cell by default
            SelectedCell = currentCell;
        }

        /// <summary>
        /// Walks PreviousCell and counts channel changes, stopping at the second change on the last
        /// cell of the column two back; that cell's NextCell is selected. Example: with columns A,
        /// B, C and a cell of C selected, the walk passes B, stops on A's last cell and selects B's
        /// first cell. With a single column the walk ends back at SelectedCell and selects its
        /// NextCell.
        /// </summary>
        public void SelectPreviousChannelMeasurement()
        {
            var currentCell = SelectedCell;
            AdditionalMeasurementBase currentValue;
            AdditionalMeasurementBase nextValue;
            int channelChanges = 0;

            do
            {
                currentValue = (AdditionalMeasurementBase)currentCell.Measurement;
                currentCell = currentCell.PreviousCell;
                nextValue = (AdditionalMeasurementBase)currentCell.Measurement;

                if (currentValue.ChannelMeasurement != nextValue.ChannelMeasurement)
                    channelChanges++;

            } while ((currentValue.ChannelMeasurement == nextValue.ChannelMeasurement || channelChanges < 2) && currentCell != SelectedCell);

            //select value cell by default
            SelectedCell = currentCell.NextCell;
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            // should be impossible, as there are no editable cells at the moment
            e.Cancel = true;
        }

    }
}
