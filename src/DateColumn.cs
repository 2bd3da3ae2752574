using System;
using System.Windows.Forms;

namespace Altetro
    {
    /// <summary>
    /// This is userDefinedControl
    /// </summary>
    public class DateColumn : DataGridViewColumn
        {

        public DateColumn()
            : base(new DateCell())
            {
            // Dates are centered and the column sorts automatically, like a built-in column.
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            SortMode = DataGridViewColumnSortMode.Automatic;
            }

        public override DataGridViewCell CellTemplate
            {
            get
                {
                return base.CellTemplate;
                }
            set
                {
                // Ensure that the cell used for the template is a DateCell.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(DateCell)))
                    {
                    throw new InvalidCastException("Must be a DateCell");
                    }
                base.CellTemplate = value;
                }
            }
        }
    public class DateCell : DataGridViewTextBoxCell
        {

        public DateCell()
            : base()
            {
            // Each cell shows dates in the shared standard format, the same one the text date
            // columns use.
            this.Style.Format = Const.StdDateFormat;
            }
        public override void InitializeEditingControl(int rowIndex, object
            initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
            {
            // Set the value of the editing control to the current cell value.
            // Mono's text box cell would replace this editor with its own, so the base is
            // skipped there.
            if (Type.GetType("Mono.Runtime") == null)
                base.InitializeEditingControl(rowIndex, initialFormattedValue,
                    dataGridViewCellStyle);
            GridEditing.DateEditingControl gcRef = DataGridView.EditingControl as GridEditing.DateEditingControl;
            // An empty cell (the new row, or DBNull) starts the editor at the current time.
            if (!(Value is DateTime)) gcRef.Value = DateTime.Now;
            else gcRef.Value = (DateTime)Value;
            }

        /// <summary>
        /// The grid creates and reuses this editor for every cell of the column.
        /// </summary>
        public override Type EditType
            {
            // Return the type of the editing contol that DateCell uses.
            get { return typeof(GridEditing.DateEditingControl); }
            }

        public override Type ValueType
            {
            // Return the type of the value that DateCell contains.
            get { return typeof(DateTime); }
            }

        public override object DefaultNewRowValue
            {
            get { return null; }
            }

        }
    }
namespace GridEditing
    {
    /// <summary>
    /// A DateEdit hosted inside grid cells; the grid drives it through IDataGridViewEditingControl.
    /// </summary>
    class DateEditingControl : Altetro.DateEdit, IDataGridViewEditingControl
        {
        #region IDataGridViewEditingControl Members

        DataGridView origin;
        bool valueChanged = false;
        int rowIndex;

        public object EditingControlFormattedValue
            {
            get
                {
                // Hands a short date string back to the grid, which parses it using the column's
                // ValueType.
                return this.Value.ToShortDateString();
                }
            set
                {
                if (value is String)
                    {
                    try
                        {
                        this.Value = DateTime.Parse((String)value);
                        }
                    catch
                        {
                        // Text that cannot be parsed becomes the current time instead of raising
                        // an error.
                        this.Value = DateTime.Now;
                        }
                    }
                }
            }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
            {
            return EditingControlFormattedValue;
            }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
            {
            this.Font = dataGridViewCellStyle.Font;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.BackColor = dataGridViewCellStyle.BackColor;
            }

        public int EditingControlRowIndex
            {
            get
                {
                return rowIndex;
                }
            set
                {
                rowIndex = value;
                }
            }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
            {
            // Let the editor handle the keys listed.
            if ((key & Keys.KeyCode) == Keys.Delete) return true;
            return !dataGridViewWantsInputKey;
            }

        public void PrepareEditingControlForEdit(bool selectAll)
            {
            }

        public bool RepositionEditingControlOnValueChange
            {
            get { return false; }
            }

        public DataGridView EditingControlDataGridView
            {
            get
                {
                return origin;
                }
            set
                {
                origin = value;
                }
            }

        public bool EditingControlValueChanged
            {
            get
                {
                return valueChanged;
                }
            set
                {
                valueChanged = value;
                }
            }

        public Cursor EditingPanelCursor
            {
            get { return base.Cursor; }
            }
        protected override void OnTextChanged(EventArgs eventargs)
            {
            // Notify the DataGridView that the contents of the cell
            // have changed.
            valueChanged = true;
            // Marks the cell dirty so the grid commits the value when the cell is left; Mono
            // assigns the grid only after the editor is initialized.
            if (this.EditingControlDataGridView != null) this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(eventargs);
            }
        #endregion
        }
    }
