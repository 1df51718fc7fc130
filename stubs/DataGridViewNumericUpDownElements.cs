// Stand-in for the DataGridViewNumericUpDownElements library, which can't be had: a numeric
// column and cell for DataGridView, with the members the plug-in uses. Not that library's code.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace DataGridViewNumericUpDownElements
{
    public class DataGridViewNumericUpDownColumn : DataGridViewColumn
    {
        public DataGridViewNumericUpDownColumn() : base(new DataGridViewNumericUpDownCell())
        {
        }
    }

    /// <summary>
    /// Shows its numeric value with DecimalPlaces decimals, and thousands separators when
    /// ThousandsSeparator is set.
    /// </summary>
    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        public int DecimalPlaces { get; set; }
        public bool ThousandsSeparator { get; set; }

        public override object Clone()
        {
            DataGridViewNumericUpDownCell cell = (DataGridViewNumericUpDownCell)base.Clone();
            cell.DecimalPlaces = DecimalPlaces;
            cell.ThousandsSeparator = ThousandsSeparator;
            return cell;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (value == null || value is string)
                return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            return Convert.ToDecimal(value).ToString((ThousandsSeparator ? "N" : "F") + DecimalPlaces, CultureInfo.CurrentCulture);
        }
    }
}
