/*
 * Shows a NumericUpDown value with a unit after it and reads typed text back as a number.
 * UpdateEditText writes Value into Text, ValidateEditText strips the space and unit, then parses
 * and clamps, and the step buttons clamp on their own, each ending in the Value setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BralaZo.Component
{
    public class NumericUpDownWithUnit : NumericUpDown
    {

        public string Unit { get; set; }
        public bool ForceDecimals { get; set; }
        /// <summary>
        /// Separator between number and unit; ValidateEditText removes it before parsing.
        /// </summary>
        private static string ThinSpace = "\u2009";

        public new decimal Value
        {
            get => base.Value;
            set
            {
                UserEdit = false;
                base.Value = value;
            }
        }

        public NumericUpDownWithUnit()
        {
            Unit = "";
        }

        protected override void UpdateEditText()
        {
            string separator = ThinSpace;

            // Degree, minute and second symbols attach directly, giving 45° with no space.
            if (new List<string> { "°", "'", "\"" }.Contains(Unit))
            {
                separator = "";
            }

            // With DecimalPlaces 2, a value of 2.5 shows as 2.50 when ForceDecimals is set and as
            // 2.5 otherwise.
            Text = ForceDecimals
                ? string.Format($"{{0:F{DecimalPlaces}}}{{1}}{{2}}", Decimal.Round(Value, DecimalPlaces), separator, Unit)
                : $"{Decimal.Round(Value, DecimalPlaces)}{separator}{Unit}";
        }

        protected override void ValidateEditText()
        {
            var text = this.Text.Replace(ThinSpace, "");
            if (!string.IsNullOrEmpty(Unit))
            {
                text = text.Replace(Unit, "");
            }

            // Text that does not parse leaves Value unchanged, and out-of-range numbers are
            // clamped; 150 with Maximum 100 becomes 100.
            if (decimal.TryParse(text, out decimal val))
            {
                if (val > Maximum)
                {
                    val = Maximum;
                } 
                else if (val < Minimum)
                {
                    val = Minimum;
                }

                Value = val;
            }
        }

        public override void UpButton()
        {
            UserEdit = false;
            decimal newVal = Value;
            // Overflow past decimal's range is caught and becomes Maximum; 9.5 plus 1 with Maximum
            // 10 gives 10.
            try
            {
                newVal += Increment;
                if (newVal > Maximum)
                {
                    newVal = Maximum;
                }
            }
            catch (OverflowException)
            {
                newVal = Maximum;
            }

            Value = newVal;
        }

        public override void DownButton()
        {
            UserEdit = false;
            decimal newVal = Value;
            try
            {
                // As in UpButton, overflow or a result below Minimum lands on Minimum.
                newVal -= Increment;
                if (newVal < Minimum)
                {
                    newVal = Minimum;
                }
            }
            catch (OverflowException)
            {
                newVal = Minimum;
            }

            Value = newVal;
        }
    }
}
