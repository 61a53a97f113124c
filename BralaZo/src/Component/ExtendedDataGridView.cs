/*
 * Shows a calibration's measurements in a grid whose cell values are BaseCell objects, each
 * reading and writing one value type of its Measurement. Derived classes build the table in
 * GenerateTable, then fill ConnectedCells, BoldBorderedCells and DisabledCells and link the
 * selectable cells into a chain through NextCell and PreviousCell, starting at FirstCell.
 * OnCellPainting reads those range lists and the current selection to choose each cell's colour,
 * draw merged blocks and draw thick group borders. Selection moves by click or through
 * SelectNextCell and SelectPreviousCell, and each change raises both selection events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Business.Measuring;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;
using ValueType = BralaZo.Business.Measuring.ValueType;

namespace BralaZo.Component
{
    public abstract class ExtendedDataGridView : DataGridView
    {
        public class SelectedMeasurementCellChangedEventArgs : EventArgs
        {
            public MeasurementCell SelectedCell;

            public SelectedMeasurementCellChangedEventArgs(MeasurementCell selectedCell)
            {
                SelectedCell = selectedCell;
            }
        }

        public class SelectedMeasurementChangedEventArgs : EventArgs
        {
            public Measurement SelectedMeasurement;

            public SelectedMeasurementChangedEventArgs(Measurement measurement)
            {
                SelectedMeasurement = measurement;
            }
        }

        /// <summary>
        /// Base type for every grid value; OnCellPainting reads it back through the cell's Value to
        /// test IsCellValid, so validity shading only applies to values of this type.
        /// </summary>
        public abstract class BaseCell
        {
            protected BaseCell(bool isSelectable)
            {
                IsSelectable = isSelectable;
            }

            public abstract bool SetValue(object obj);
            public abstract object GetValue();
            public abstract override string ToString();
            public abstract bool IsCellValid();
            public bool IsSelectable { get; }

            public string Name => "#";
            /// <summary>
            /// Neighbour links are typed MeasurementCell, so the selection chain can only step
            /// between single-measurement cells.
            /// </summary>
            public MeasurementCell NextCell { get; set; }
            public MeasurementCell PreviousCell { get; set; }
            /// <summary>
            /// Must be set on any cell that becomes SelectedCell, because the selection setter and
            /// the highlight test read this range.
            /// </summary>
            public CellRange CellRange { get; set; }
        }

        public abstract class MeasurementCell : BaseCell
        {
            protected MeasurementCell(Measurement measurement, bool isSelectable) : base(isSelectable)
            {
                Measurement = measurement;
            }

            public Measurement Measurement { get; }
        }

        /// <summary>
        /// Covers several measurements but reads and writes only the first one, so an empty list
        /// makes every member throw from First().
        /// </summary>
        public abstract class MultiMeasurementCell : BaseCell
        {
            protected MultiMeasurementCell(List<Measurement> measurements, bool isSelectable) : base(isSelectable)
            {
                Measurements = measurements;
            }

            public List<Measurement> Measurements { get; }
        }

        public class FrequencyCalibrationCell : MultiMeasurementCell
        {
            public FrequencyCalibrationCell(List<Measurement> measurements) : base(measurements, false)
            {
            }

            public override bool SetValue(object obj)
            {
                return Measurements.First().SetValue(ValueType.FrequencyCalibration, obj);
            }

            public override object GetValue()
            {
                return Measurements.First().GetValue(ValueType.FrequencyCalibration);
            }

            /// <summary>
            /// The value is cast to double?, so the Measurement is expected to store this value
            /// type as a nullable double.
            /// </summary>
            public override string ToString()
            {
                return ((double?) GetValue()).ToDisplayString();
            }

            public override bool IsCellValid()
            {
                return Measurements.First().IsValueValid(ValueType.FrequencyCalibration);
            }
        }

        public class AttenuatorCell : MultiMeasurementCell
        {
            public AttenuatorCell(List<Measurement> measurements) : base(measurements, false)
            {
            }

            public override bool SetValue(object obj)
            {
                return Measurements.First().SetValue(ValueType.Attenuator, obj);
            }

            public override object GetValue()
            {
                return Measurements.First().GetValue(ValueType.Attenuator);
            }

            public override string ToString()
            {
                return ((double?) GetValue()).ToDisplayString();
            }

            public override bool IsCellValid()
            {
                return Measurements.First().IsValueValid(ValueType.Attenuator);
            }
        }

        public class DeviationCell : MeasurementCell
        {
            /// <summary>
            /// Selectable, unlike the multi-measurement cells, so a click or the selection chain
            /// can land on it.
            /// </summary>
            public DeviationCell(Measurement measurement) : base(measurement, true)
            {
            }

            public override bool SetValue(object obj)
            {
                return Measurement.SetValue(ValueType.Linearity, obj);
            }

            public override object GetValue()
            {
                return Measurement.GetValue(ValueType.Linearity);
            }

            public override string ToString()
            {
                return ((double?) GetValue()).ToDisplayString();
            }

            public override bool IsCellValid()
            {
                return Measurement.IsValueValid(ValueType.Linearity);
            }

            public DistortionCell DistortionCell { get; set; }
        }

        public class DistortionCell : MeasurementCell
        {
            public DistortionCell(Measurement measurement) : base(measurement, true)
            {
            }

            public override bool SetValue(object obj)
            {
                return Measurement.SetValue(ValueType.Distortion, obj);
            }

            public override object GetValue()
            {
                return Measurement.GetValue(ValueType.Distortion);
            }

            public override string ToString()
            {
                return ((double?) GetValue()).ToDisplayString();
            }

            public override bool IsCellValid()
            {
                return Measurement.IsValueValid(ValueType.Distortion);
            }
        }

        public class PassedCell : MultiMeasurementCell
        {
            public PassedCell(List<Measurement> measurements) : base(measurements, false)
            {
            }

            public override bool SetValue(object obj)
            {
                return Measurements.First().SetValue(ValueType.Passed, obj);
            }

            public override object GetValue()
            {
                return Measurements.First().GetValue(ValueType.Passed);
            }

            /// <summary>
            /// GetValue must yield a bool here; a null value would make the unboxing cast throw.
            /// </summary>
            public override string ToString()
            {
                return (bool) GetValue() == false ? Language.LinearityPassedNo : Language.LinearityPassedYes;
            }

            public override bool IsCellValid()
            {
                return Measurements.First().IsValueValid(ValueType.Passed);
            }
        }

        /// <summary>
        /// Grid coordinate with value equality, so positions built separately compare equal; the
        /// parameterless constructor gives column 0, row 0.
        /// </summary>
        public class CellPosition
        {
            public readonly int Column;
            public readonly int Row;

            public CellPosition()
            {
            }

            public CellPosition(int column, int row)
            {
                Column = column;
                Row = row;
            }

            public override bool Equals(object obj)
            {
                CellPosition c = obj as CellPosition;
                if (c == null)
                {
                    return false;
                }
                return Column == c.Column && Row == c.Row;
            }

            public override int GetHashCode()
            {
                // Mixes both coordinates; for example column 2, row 5 gives 794 ^ 5 = 799.
                return Column * 397 ^ Row;
            }

            public static bool operator ==(CellPosition o1, CellPosition o2)
            {
                // Covers both operands being null as well as the same instance.
                if (ReferenceEquals(o1, o2))
                {
                    return true;
                }
                if (ReferenceEquals(o1, null) || ReferenceEquals(o2, null))
                {
                    return false;
                }
                return o1.Equals(o2);
            }

            public static bool operator !=(CellPosition o1, CellPosition o2)
            {
                return !(o1 == o2);
            }
        }

        /// <summary>
        /// Inclusive rectangle of cells from From (top-left) to To (bottom-right); the methods
        /// other than GetCellPositions need both corners set.
        /// </summary>
        public class CellRange
        {
            public CellPosition From;
            public CellPosition To;

            public CellRange()
            {
            }

            public CellRange(CellPosition from, CellPosition to)
            {
                From = from;
                To = to;
            }

            public CellRange(int xFrom, int yFrom, int xTo, int yTo)
            {
                From = new CellPosition(xFrom, yFrom);
                To = new CellPosition(xTo, yTo);
            }

            /// <summary>
            /// Lists positions row by row; for From (1,0) and To (2,1) it yields (1,0), (2,0),
            /// (1,1), (2,1). Missing corners or a reversed range give an empty list.
            /// </summary>
            public IEnumerable<CellPosition> GetCellPositions()
            {
                List<CellPosition> collection = new List<CellPosition>();
                if (From == null || To == null)
                {
                    return collection;
                }
                for (int i = From.Row; i <= To.Row; i++)
                {
                    for (int j = From.Column; j <= To.Column; j++)
                    {
                        collection.Add(new CellPosition(j, i));
                    }
                }
                return collection;
            }

            public bool IsInRange(CellPosition cell)
            {
                return IsInColumnRange(cell) && IsInRowRange(cell);
            }

            private bool IsInColumnRange(CellPosition cell)
            {
                return cell.Column >= From.Column && cell.Column <= To.Column;
            }

            private bool IsInRowRange(CellPosition cell)
            {
                return cell.Row >= From.Row && cell.Row <= To.Row;
            }

            /// <summary>
            /// Only compares one coordinate with the range edge and does not test membership, so
            /// callers check IsInRange first; in range (1,1)-(3,2), cell (1,2) lies on the Left and
            /// Bottom inner sides.
            /// </summary>
            public bool IsOnInnerSide(CellPosition cell, Side side)
            {
                switch (side)
                {
                    case Side.Left:
                        return cell.Column == From.Column;
                    case Side.Top:
                        return cell.Row == From.Row;
                    case Side.Right:
                        return cell.Column == To.Column;
                    case Side.Bottom:
                        return cell.Row == To.Row;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(side), side, null);
                }
            }

            /// <summary>
            /// True for a cell just outside the given edge and level with the range; in range
            /// (1,1)-(3,2), cell (0,2) is on the Left outer side, while (0,0) is not because row 0
            /// is outside rows 1 to 2.
            /// </summary>
            public bool IsOnOuterSide(CellPosition cell, Side side)
            {
                switch (side)
                {
                    case Side.Left:
                        return IsInRowRange(cell) && cell.Column == From.Column - 1;
                    case Side.Top:
                        return IsInColumnRange(cell) && cell.Row == From.Row - 1;
                    case Side.Right:
                        return IsInRowRange(cell) && cell.Column == To.Column + 1;
                    case Side.Bottom:
                        return IsInColumnRange(cell) && cell.Row == To.Row + 1;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(side), side, null);
                }
            }
        }

        public enum Side
        {
            Left,
            Top,
            Right,
            Bottom
        }

        /// <summary>
        /// Sits between the grid and Table, so swapping Table only changes this source and the grid
        /// stays bound to it.
        /// </summary>
        private readonly BindingSource _bindingSource;
        private MeasurementCell _selectedCell;

        protected ExtendedDataGridView(IBralaZoController controller)
        {
            Controller = controller;

            DoubleBuffered = true;
            ConnectedCells = new List<CellRange>();
            BoldBorderedCells = new List<CellRange>();
            DisabledCells = new List<CellRange>();
            DisabledCellColor = Color.LightGray;
            OddRowColor = Color.AliceBlue;
            // Starts at zero; LoadData sets the real height once the rows exist.
            Height = 0;
            BoldBorderStrokeWidth = 3F;

            TabStop = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeColumns = false;
            AllowUserToResizeRows = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ColumnHeadersVisible = false;
            EditMode = DataGridViewEditMode.EditOnEnter;
            MultiSelect = false;
            RowHeadersVisible = false;
            ScrollBars = ScrollBars.None;
            SelectedCell = null;
            Dock = DockStyle.Fill;

            _bindingSource = new BindingSource();
            // Must follow the creation of the binding source, since Table reads and writes through
            // it.
            DataSource = _bindingSource;
        }

        public Color DisabledCellColor { get; set; }
        public Color OddRowColor { get; set; }

        protected DataTable Table
        {
            get => _bindingSource.DataSource as DataTable;
            set => _bindingSource.DataSource = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool AutoGenerateColumns => true;

        /// <summary>
        /// First row index from which odd rows get OddRowColor; rows above it are never striped.
        /// </summary>
        protected int FirstStripedRow { get; set; }
        
        public float BoldBorderStrokeWidth { get; set; }
        public List<CellRange> ConnectedCells { get; }
        public List<CellRange> BoldBorderedCells { get; }
        public List<CellRange> DisabledCells { get; }
        protected List<Type> EditableCellTypes { get; set; }
        /// <summary>
        /// Where the chain starts when nothing is selected; NextCell and PreviousCell both return
        /// it in that case.
        /// </summary>
        protected MeasurementCell FirstCell { get; set; }
        protected MeasurementCell LastLinkedCell { get; set; }
        protected IBralaZoController Controller { get; }

        public event EventHandler<SelectedMeasurementCellChangedEventArgs> SelectedMeasurementCellChanged;
        public event EventHandler<SelectedMeasurementChangedEventArgs> SelectedMeasurementChanged;
        
        protected abstract void GenerateTable(AudiometerCalibration setup);
        /// <summary>
        /// Builds the table first so AdjustHeight can measure the finished row count.
        /// </summary>
        public void LoadData(AudiometerCalibration setup)
        {
            GenerateTable(setup);
            AdjustHeight();
        }

        public void AdjustHeight()
        {
            // Fits the control to its rows because scroll bars are off; for example 4 rows of 22
            // pixels give 3 + 88 = 91.
            Height = 3 + Table.Rows.Count * RowTemplate.Height;
        }

        /// <summary>
        /// Resets all painting ranges and the selection chain; setting SelectedCell to null also
        /// raises both events and repaints the old highlight.
        /// </summary>
        public void Clear()
        {
            Table = new DataTable();
            BoldBorderedCells.Clear();
            ConnectedCells.Clear();
            DisabledCells.Clear();
            SelectedCell = null;
            LastLinkedCell = null;
            FirstCell = null;
        }

        public override void Refresh()
        {
            // Makes the grid read the bound values again (false keeps the schema) before
            // repainting, so changed measurement values show up.
            _bindingSource.ResetBindings(false);
            base.Refresh();
        }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public Measurement SelectedMeasurement => SelectedCell?.Measurement;
        public MeasurementCell SelectedCell
        {
            get => _selectedCell;
            set
            {
                // Invalidate selected cell ranges when changing to avoid repainting artifacts
                List<CellPosition> invalidCells = new List<CellPosition>();
                // Both the new and the old range are repainted so the highlight appears in one
                // place and disappears from the other.
                if (value != null)
                {
                    invalidCells.AddRange(value.CellRange.GetCellPositions());
                }
                if (_selectedCell != null)
                {
                    invalidCells.AddRange(_selectedCell.CellRange.GetCellPositions());
                }
                foreach (CellPosition c in invalidCells)
                {
                    // Skips positions outside the current grid, since InvalidateCell only accepts
                    // existing cells.
                    if (c.Column < ColumnCount && c.Row < RowCount)
                    {
                        InvalidateCell(c.Column, c.Row);
                    }
                }
                
                // Both events fire before the field is updated, so a handler reading SelectedCell
                // still gets the previous cell.
                SelectedMeasurementCellChanged?.Invoke(this, new SelectedMeasurementCellChangedEventArgs(value));
                SelectedMeasurementChanged?.Invoke(this, new SelectedMeasurementChangedEventArgs(value?.Measurement));
                _selectedCell = value;
            }
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            
            // Header cells would arrive with index -1; column and row headers are hidden, so only
            // body cells are expected here.
            CellPosition cell = new CellPosition(e.ColumnIndex, e.RowIndex);
            BaseCell baseCell = this[e.ColumnIndex, e.RowIndex].Value as BaseCell;

            // Colour priority is disabled, then selected, then invalid (fixed light red), then
            // striped, then the style's own colour; with FirstStripedRow 2, rows 3 and 5 are
            // striped and row 1 is not.
            Color backColor = DisabledCells.Any(c => c.IsInRange(cell))
                ? DisabledCellColor
                : SelectedCell?.CellRange != null && SelectedCell.CellRange.IsInRange(cell)
                    ? DefaultCellStyle.SelectionBackColor
                    : baseCell != null && !baseCell.IsCellValid()
                        ? Color.FromArgb(255, 230, 230)
                        : e.RowIndex >= FirstStripedRow && e.RowIndex % 2 == 1
                            ? OddRowColor
                            : e.CellStyle.BackColor;

            // Selection colours are set to the computed ones so the grid's built-in selection look
            // never replaces this custom highlight.
            e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
            e.CellStyle.SelectionBackColor = backColor;

            // The whole cell is filled first, which is why the Background part is left out of
            // e.Paint below.
            using var backBrush = new SolidBrush(backColor);
            e.Graphics.FillRectangle(backBrush, e.CellBounds);
            // Every cell in a merged range paints the whole merged block and skips its own
            // content, so no inner grid lines or separate values appear.
            foreach (CellRange c in ConnectedCells)
            {
                if (c.IsInRange(cell))
                {
                    DrawConnectedCell(e.Graphics, c, e.CellStyle);
                    e.Handled = true;
                    break;
                }
            }

            if (!e.Handled)
            {
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground |
                                      DataGridViewPaintParts.ContentForeground);
                e.Handled = true;
            }

            // Runs after all other drawing so the thick lines lie on top of the cell's background
            // and content.
            DrawBoldBorders(e.Graphics, cell, e.CellBounds);
        }

        /// <summary>
        /// Takes the text of the range's top-left cell and centres it over the whole block, from
        /// the first cell's corner to the far corner of the last.
        /// </summary>
        private void DrawConnectedCell(Graphics graphics, CellRange range, DataGridViewCellStyle style)
        {
            Rectangle fromCell = GetCellDisplayRectangle(range.From.Column, range.From.Row, false);
            Rectangle toCell = GetCellDisplayRectangle(range.To.Column, range.To.Row, false);
            // The top-left cell's Value must not be null, or ToString throws.
            string text = this[range.From.Column, range.From.Row].Value.ToString();
            SizeF textSize = graphics.MeasureString(text, style.Font);

            int x = fromCell.X;
            int y = fromCell.Y;
            int x1 = toCell.X + toCell.Width;
            int y1 = toCell.Y + toCell.Height;
            int width = x1 - x;
            int height = y1 - y;

            float textX = x + width / 2f - textSize.Width / 2f;
            float textY = y + height / 2f - textSize.Height / 2f;

            using var backBrush = new SolidBrush(style.BackColor);
            using var textBrush = new SolidBrush(style.ForeColor);
            using var pen = new Pen(GridColor);
            graphics.FillRectangle(backBrush, textX, textY, textSize.Width, textSize.Height);
            graphics.DrawString(text, style.Font, textBrush, textX, textY);
            // Outlines the merged block once, shifted up and left by one pixel.
            graphics.DrawRectangle(pen, x - 1, y - 1, width, height);
        }

        /// <summary>
        /// A thick line is drawn both by the cell inside the range and by its neighbour outside it.
        /// Each cell fills its bounds when painted, which would cover half of a line drawn only
        /// from one side.
        /// </summary>
        private void DrawBoldBorders(Graphics graphics, CellPosition cell, Rectangle cellBounds)
        {
            using Pen p = new Pen(GridColor, BoldBorderStrokeWidth);
            foreach (CellRange r in BoldBorderedCells)
            {
                if (r.IsInRange(cell))
                {
                    // A cell can touch several edges; a one-cell range gets all four lines.
                    if (r.IsOnInnerSide(cell, Side.Left))
                    {
                        DrawBorder(graphics, cellBounds, p, Side.Left);
                    }
                    if (r.IsOnInnerSide(cell, Side.Top))
                    {
                        DrawBorder(graphics, cellBounds, p, Side.Top);
                    }
                    if (r.IsOnInnerSide(cell, Side.Right))
                    {
                        DrawBorder(graphics, cellBounds, p, Side.Right);
                    }
                    if (r.IsOnInnerSide(cell, Side.Bottom))
                    {
                        DrawBorder(graphics, cellBounds, p, Side.Bottom);
                    }
                }
                else
                {
                    // A neighbour outside the range draws on the side facing the range, so the
                    // Left outer side becomes this cell's Right edge.
                    if (r.IsOnOuterSide(cell, Side.Left))
                    {
                        DrawBorder(graphics, cellBounds, p, Side.Right);
                    }
                    if (r.IsOnOuterSide(cell, Side.Top))
                    {
                        DrawBorder(graphics, cellBounds, p, Side.Bottom);
                    }
                    if (r.IsOnOuterSide(cell, Side.Right))
                    {
                        DrawBorder(graphics, cellBounds, p, Side.Left);
                    }
                    if (r.IsOnOuterSide(cell, Side.Bottom))
                    {
                        DrawBorder(graphics, cellBounds, p, Side.Top);
                    }
                }
            }
        }

        private void DrawBorder(Graphics graphics, Rectangle cellBounds, Pen pen, Side side)
        {
            // Consider stroke width
            float x = cellBounds.X - pen.Width / 2f + 1;
            float y = cellBounds.Y - pen.Width / 2f + 1;
            float width = cellBounds.Width;
            float height = cellBounds.Height;
            switch (side)
            {
                case Side.Left:
                    graphics.DrawLine(pen, x, y, x, y + height);
                    break;
                case Side.Top:
                    graphics.DrawLine(pen, x, y, x + width, y);
                    break;
                case Side.Right:
                    graphics.DrawLine(pen, x + width, y, x + width, y + height);
                    break;
                case Side.Bottom:
                    graphics.DrawLine(pen, x, y + height, x + width, y + height);
                    break;
            }
        }
        
        public void SelectNextCell()
        {
            // With no selection this starts at FirstCell; if the current cell has no NextCell, the
            // selection is cleared.
            SelectedCell = NextCell;
        }

        public void SelectPreviousCell()
        {
            SelectedCell = PreviousCell;
        }

        public MeasurementCell NextCell => SelectedCell != null ? SelectedCell.NextCell : FirstCell;
        public MeasurementCell PreviousCell => SelectedCell != null ? SelectedCell.PreviousCell : FirstCell;

        protected abstract override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e);

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            // Only selectable MeasurementCell values react; multi-measurement cells derive from
            // BaseCell only, so clicking them never changes the selection.
            if (!(this[e.ColumnIndex, e.RowIndex].Value is MeasurementCell cell) || !cell.IsSelectable)
            {
                return;
            }
            SelectedCell = cell;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                // Tab is marked handled here and does nothing else.
                e.Handled = true;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Switching the mode off and on again makes Fill recompute column widths for the new
            // size.
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }
    }
}
