/*
 * Supplies a DataGridView column whose cells hold DateTime values and are edited with a date-time
 * editor. DateTimeColumn installs DateTimeCell as its template. The grid creates the cell's
 * EditType, DateTimeEditingControl, and calls InitializeEditingControl, which loads the cell's
 * date, or the current time, into it. Each text change in the editor sets valueChanged and marks
 * the grid's current cell dirty. On commit the grid reads EditingControlFormattedValue, which is
 * the editor's Value written with the same Const.StdDateFormat the cell displays with.
 */
using System;
using System.Windows.Forms;

namespace Altetro
    {
    /// <summary>
    /// This is userDefinedControl
    /// </summary>
    public class DateTimeColumn : DataGridViewColumn
        {

        public DateTimeColumn()
            : base(new DateTimeCell())
            {
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            SortMode = DataGridViewColumnSortMode.Automatic;
            }

        public override DataGridViewCell CellTemplate
            {
            get
                {
                return base.CellTemplate;
                }
            // A null template is accepted and handed to the base unchanged.
            set
                {
                // Ensure that the cell used for the template is a DateTimeCell.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(DateTimeCell)))
                    {
                    throw new InvalidCastException("Must be a DateCell");
                    }
                base.CellTemplate = value;
                }
            }
        }
    public class DateTimeCell : DataGridViewTextBoxCell
        {
        public DateTimeCell()
            : base()
            {
            // This is the display format for the cell; the editor's constructor uses the same
            // constant, so the text shown and the text edited match.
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
            // The cast gives null if the grid's editor is not a DateTimeEditingControl, and the
            // lines after it would then throw. EditType below is what makes the grid create this
            // type.
            GridEditing.DateTimeEditingControl gcRef = DataGridView.EditingControl as GridEditing.DateTimeEditingControl;
            // An empty cell (the new row, or DBNull) starts the editor at the current time.
            if (!(Value is DateTime)) gcRef.Value = DateTime.Now;
            else gcRef.Value = (DateTime)Value;
            }

        public override Type EditType
            {
            // Return the type of the editing contol that DateTimeCell uses.
            get { return typeof(GridEditing.DateTimeEditingControl); }
            }

        public override Type ValueType
            {
            // Return the type of the value that DateTimeCell contains.
            get { return typeof(DateTime); }
            }

        public override object DefaultNewRowValue
            {
            // New rows show empty rather than a date, while the editor still opens at the current
            // time through InitializeEditingControl.
            get { return null; }
            }

        }
    }
namespace GridEditing
    {
    class DateTimeEditingControl : Altetro.DateTimeEdit, IDataGridViewEditingControl
        {
        #region IDataGridViewEditingControl Members
        public DateTimeEditingControl()
            {
            // This matches the cell's Style.Format, so EditingControlFormattedValue returns text
            // in the form the cell displays.
            this.Format = Altetro.Const.StdDateFormat;
            }
        DataGridView origin;
        bool valueChanged = false;
        int rowIndex;

        public object EditingControlFormattedValue
            {
            get
                {
                return this.Value.ToString(this.Format);
                }
            // Only strings are taken, and any other value leaves Value unchanged. Text that
            // DateTime.Parse rejects, such as "abc", sets Value to the current time.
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
                        this.Value = DateTime.Now;
                        }
                    }
                }
            }

        /// <summary>
        /// The error context is ignored, and the grid gets the same text as
        /// EditingControlFormattedValue.
        /// </summary>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
            {
            return EditingControlFormattedValue;
            }

        /// <summary>
        /// Copies the cell's font and colours so the editor blends with the cell it covers.
        /// </summary>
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

        /// <summary>
        /// Delete always stays with the editor; any other key goes to the editor only when the grid
        /// does not claim it.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
            {
            // Let the editor handle the keys listed.
            if ((key & Keys.KeyCode) == Keys.Delete) return true;
            return !dataGridViewWantsInputKey;
            }

        /// <summary>
        /// There is nothing to prepare, and selectAll is ignored.
        /// </summary>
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

        /// <summary>
        /// OnTextChanged sets this, and the grid reads it to learn whether the cell holds an
        /// uncommitted edit.
        /// </summary>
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
            // Mono assigns the grid only after the editor is initialized.
            if (this.EditingControlDataGridView != null) this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(eventargs);
            }
        #endregion
        }
    }
