/*
 * Builds a read-only linearity grid with one row per linearity channel measurement and one column
 * per level, between a label column and a passed column. AddDeviationCells creates each row's
 * level cells and links them left to right, row after row, and GenerateTable closes the chain into
 * a ring. Each row's measurements also feed the PassedCell at the end of that row.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Business.Measuring;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;

namespace BralaZo.Component
{
    public class LinearityDataGridView : ExtendedDataGridView
    {
        public LinearityDataGridView(IBralaZoController controller) : base(controller)
        {
        }

        protected override void GenerateTable(AudiometerCalibration setup)
        {
            Clear();

            var linearity = setup.Linearity;

            Table.Columns.Add((string)null, typeof(object));
            // Row 0 is the level header, and rows 1 onward take the channel measurement names, so
            // a channel's row index is its position plus one.
            Table.Rows.Add(Common.Language.Language.LinearityLevel);

            foreach (LinearityChannelMeasurement channelMeasurement in setup.Linearity.ChannelMeasurements)
                Table.Rows.Add(channelMeasurement.Name);

            foreach (double level in linearity.Levels)
            {
                Table.Columns.Add((string)null, typeof(object));
                Table.Rows[0][Table.Columns.Count - 1] = level.ToDisplayString();
            }

            // The passed column is added last, so from here on its index is Table.Columns.Count -
            // 1.
            Table.Columns.Add((string)null, typeof(object));
            Table.Rows[0][Table.Columns.Count - 1] = Common.Language.Language.LinearityPassed;

            int rowIndex = 1;
            foreach (LinearityChannelMeasurement channelMeasurement in setup.Linearity.ChannelMeasurements)
            {
                // Level cells start in column 1, after the label column. Example: with levels 60,
                // 70 and 80, the cells fill columns 1 to 3 and the PassedCell goes in column 4.
                List<Measurement> subMeasurements = AddDeviationCells(1, rowIndex, linearity.Levels, channelMeasurement);

                Table.Rows[rowIndex][Table.Columns.Count - 1] = new PassedCell(subMeasurements);

                rowIndex++;
            }

            // Closing the chain lets navigation wrap from the last cell of the last row to the
            // first cell of the first row.
            if (LastLinkedCell != null)
            {
                LastLinkedCell.NextCell = FirstCell;
                FirstCell.PreviousCell = LastLinkedCell;
            }
            LastLinkedCell = null;

            BoldBorderedCells.Add(new CellRange(1, 0, Table.Columns.Count - 1, 0));
            BoldBorderedCells.Add(new CellRange(1, 1, Table.Columns.Count - 1, Table.Rows.Count - 1));
            BoldBorderedCells.Add(new CellRange(0, 0, 0, Table.Rows.Count - 1));

            BoldBorderedCells.Add(new CellRange(Table.Columns.Count - 1, 0, Table.Columns.Count - 1, Table.Rows.Count - 1));
        }

        /// <summary>
        /// Creates one LinearityMeasurement and LinearityCell per level across the row and appends
        /// each cell to the shared chain. Returns the measurements in level order.
        /// </summary>
        private List<Measurement> AddDeviationCells(int columnIndex, int rowIndex, List<double> levels, LinearityChannelMeasurement channelMeasurement)
        {
            List<Measurement> subMeasurements = new List<Measurement>();
            foreach (double level in levels)
            {
                var measurement = new LinearityMeasurement(Controller, channelMeasurement, level);
                subMeasurements.Add(measurement);

                var deviationCell = new LinearityCell(measurement);
                deviationCell.CellRange = new CellRange(columnIndex, rowIndex, columnIndex, rowIndex);
                Table.Rows[rowIndex][columnIndex] = deviationCell;

                //connect cells
                if (FirstCell == null)
                    FirstCell = deviationCell;

                if (LastLinkedCell != null)
                {
                    LastLinkedCell.NextCell = deviationCell;
                    deviationCell.PreviousCell = LastLinkedCell;
                }
                LastLinkedCell = deviationCell;

                columnIndex++;
            }
            return subMeasurements;
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            // should be impossible, as there are no editable cells at the moment
            e.Cancel = true;
        }

        public class LinearityCell : DeviationCell
        {
            public LinearityCell(Measurement measurement) : base(measurement) { }

            /// <summary>
            /// Passes the input to the measurement as a LinearityValue.
            /// </summary>
            public override bool SetValue(object obj) => Measurement.SetValue(Business.Measuring.ValueType.LinearityValue, obj);
        }
    }
}
