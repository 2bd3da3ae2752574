using System;
using System.Drawing;
using System.Data;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;

namespace Altetro
    {
    /// <summary>
    /// This class implements grid used to enter data. It takes DataView as an source
    /// </summary>
    public class myGridView : DataGridView
        {
        #region definition
        /// <summary>
        /// Shared style for double columns: two decimals, right aligned, and a null cell shows as
        /// blank instead of the null text.
        /// </summary>
        DataGridViewCellStyle dnStyle;
        string[] columns;
        DataTable dt;
        public int gridWidth;
        int adjustWidth;
        public Control ExitTo;    // control to exit
        /// <summary>
        /// Raised for grid keys and for KeyDown in every child control, so the parent can handle a
        /// key and set SuppressKeyPress to stop the grid acting on it.
        /// </summary>
        public event KeyEventHandler ColKeyDown;
        #endregion
        /// <summary>
        /// constructor
        /// </summary>
        public myGridView()
            {
            // The grid starts read-only; callers must clear ReadOnly before cells can be edited.
            ReadOnly = true;
            BackgroundColor = SystemColors.ControlLight;
            RowHeadersWidth = 25;
            RowHeadersVisible = false;
            EditMode = DataGridViewEditMode.EditOnEnter;
            // Columns come only from ColArray or StyleFromTable, so automatic columns are turned
            // off to keep the bound view from adding its own.
            AutoGenerateColumns = false;
            RowTemplate.Height = 24;
            // Charset 238 selects the Central European code page, so that font's accented letters
            // draw correctly.
            Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSkyBlue;
            this.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.ColumnHeadersHeight = 24;
            this.EnableHeadersVisualStyles = false;
            ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.Khaki;
            ColumnHeadersDefaultCellStyle.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            dnStyle = new DataGridViewCellStyle();
            dnStyle.Format = "N2";
            dnStyle.NullValue = "";
            dnStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dt = new DataTable();
            }
        #region ProcessDialogKey
        /// <summary>
        /// Process Tab & Enter
        /// </summary>
        /// <param name="keyData">data entered</param>
        /// <returns></returns>
        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
            {
            // Modifier bits are masked off so Shift+Enter and Ctrl+Enter count as Enter here.
            Keys key = (keyData & Keys.KeyCode);
            // Outside cell key handling, Enter moves down one row instead of triggering the form's
            // default button.
            if (key == Keys.Return) return base.ProcessDownKey(keyData);
            // Page Down leaves the grid only when ExitTo is set; otherwise it pages as usual.
            if (key == Keys.Next && ExitTo != null)
                {
                ExitTo.Focus();
                if (this.CurrentCell != null) this.CurrentCell.Selected = false;
                return true;
                }
            return base.ProcessDialogKey(keyData);
            }
        #endregion
        #region Process SpecilaKey
        /// <summary>
        /// Process special keys (Tab, Enter)
        /// </summary>
        /// <param name="e">key data</param>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
            {
            // The parent sees every key first; setting SuppressKeyPress in ColKeyDown stops all
            // the grid's own handling below.
            bool skip_key = false;
            // process any special cases in the parent
            // A key that the grid handed to its editor has reached ColKeyDown there already.
            if (passedKey != null) skip_key = passedKey.SuppressKeyPress;
            else if (ColKeyDown != null)
                {
                ColKeyDown(this, e);
                skip_key = e.SuppressKeyPress;
                }
            // checked if key is processed
            if (skip_key == true) return true;
            // if F2 skip edit mode on
            if (e.KeyCode == Keys.F2) return true;
            if (e.KeyCode == Keys.Return)
                {
                // Inside the grid, Enter moves one cell right, the way Tab does, rather than down.
                // Under Mono an editor's keys come through here too, and Enter from an editor moves
                // down, as ProcessDialogKey does.
                if (EditingControl != null) return ProcessDownKey(e.KeyData);
                return ProcessRightKey(e.KeyData);
                }
            if (e.KeyCode == Keys.Next && ExitTo != null)
                {
                // Selection is cleared both before and after the focus change, because moving
                // focus can select the current cell again.
                if (CurrentCell != null) CurrentCell.Selected = false;
                ExitTo.Focus();
                if (CurrentCell != null) CurrentCell.Selected = false;
                return true;
                }
            return base.ProcessDataGridViewKey(e);
            }
        /// <summary>
        /// Sens Cursor over Columns number if (col)&gt;0) Right else Left
        /// </summary>
        /// <param name="col">number of colomns to skip</param>
        public void SkipCol(int col)
            {
            // The edit is committed first, as the first Tab would do; under Mono a Tab sent to an
            // open editor drops the Tabs after it.
            EndEdit();
            // Positive counts move right with Tab; zero or negative counts move left with
            // Shift+Tab, so SkipCol(0) sends nothing.
            if (col > 0)
                {
                // SendKeys queues keystrokes to the focused control, so this only moves through
                // the grid while the grid has focus.
                for (int i = 0; i < col; i++) SendKeys.Send("{TAB}");
                }
            else
                {
                col = Math.Abs(col);
                for (int i = 0; i < col; i++) SendKeys.Send("+{TAB}");
                }
            }
        #endregion
        /// <summary>
        /// Columns to set DataGridView from
        /// </summary>
        public string[] ColArray
            {
            get { return columns; }
            // Bind DataSource first: assigning while DataSource is null keeps nothing and leaves
            // the grid unchanged.
            set
                {
                if (DataSource != null)
                    {
                    columns = value;
                    SetGridLayout(); // set DataGridView by columns
                    }
                }
            }
        #region SetGridLayout
        /// <summary>
        /// Set grid view by provided string[]
        /// </summary>
        /// <returns>width of grid view</returns>
        int SetGridLayout()
            {
            this.SuspendLayout();
            // DataSource must be a DataView; any other binding source makes this cast throw.
            DataView dv = (DataView)DataSource;
            dt = dv.Table; // DefiniraTable of DataView elements
            Columns.Clear();
            // The 20-pixel starting width leaves room for the row-header area; AddColumn then adds
            // each column's width to it.
            gridWidth = 20; // Back column width
            foreach (string Polje in columns)
                {
                string[] Elem = Polje.Split('|');
                string BindName = Elem[0].Trim();
                // Convert.ToInt16 throws on text that is not a number or is above 32767, and a
                // definition with fewer than four parts throws IndexOutOfRange.
                int ct = Convert.ToInt16(Elem[1]);
                int cw = Convert.ToInt16(Elem[2]);
                string HeadName = Elem[3].Trim();
                AddColumn(HeadName, ct, BindName, cw);
                }
            // AdjustWidth 1 fits the parent form to the columns, 2 scales the columns to the
            // current grid width, and 3 does both in that order.
            if (adjustWidth == 1) SetFormWidth();
            if (adjustWidth == 2) SetColWidth();
            if (adjustWidth == 3)
                {
                SetFormWidth();
                SetColWidth();
                }
            this.ResumeLayout();
            return gridWidth;
            }
        /// <summary>
        /// Add column to dataGrid by spesified parameters
        /// </summary>
        /// <param name="Capt">Header text</param>
        /// <param name="ct">Alignment 0-Left; 1-Center; 2-Right</param>
        /// <param name="BindName">Name of field</param>
        /// <param name="cw">Column width</param>
        void AddColumn(string Capt, int ct, string BindName, int cw)
            {
            gridWidth = gridWidth + cw;
            // BindName must exist in the table; an unknown name gives a null column here and the
            // next access throws.
            Type fType = dt.Columns[BindName].DataType;
            int MaxLength = dt.Columns[BindName].MaxLength;
            // Only Int16 columns carry a pick-list. An array stored under ExtPropEnum on any other
            // type is ignored.
            if (fType == typeof(System.Int16) && dt.Columns[BindName].ExtendedProperties[Const.ExtPropEnum] != null)
                {
                DataGridViewComboBoxColumn Polje = new DataGridViewComboBoxColumn();
                Polje.DataPropertyName = BindName;
                Polje.HeaderText = Capt;
                Polje.Width = cw;
                Polje.DropDownWidth = cw;
                Polje.MaxDropDownItems = 5;
                // DisplayStyle Nothing hides the drop-down arrow until the cell is being edited.
                Polje.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                Polje.FlatStyle = FlatStyle.Flat;
                DataTable dtItems = new Items();
                string[] Vrij = (string[])dt.Columns[BindName].ExtendedProperties[Const.ExtPropEnum];
                // A stored Int16 value is the index into the enum array, e.g. {"No","Yes"} maps 0
                // to No and 1 to Yes.
                for (int i = 0; i < Vrij.Length; i++)
                    {
                    DataRow dr = dtItems.NewRow();
                    dr["ItemCode"] = i;
                    dr["Description"] = Vrij[i];
                    dtItems.Rows.Add(dr);
                    }
                Polje.DataSource = dtItems;
                Polje.ValueMember = "ItemCode";
                Polje.DisplayMember = "Description";
                Columns.Add(Polje);
                }
            else
                {
                #region Bool Column
                if (fType == typeof(bool))
                    {
                    DataGridViewCheckBoxColumn Polje = new DataGridViewCheckBoxColumn();
                    Polje.Name = BindName;
                    Polje.HeaderText = Capt;
                    Polje.DataPropertyName = BindName;
                    Polje.Width = cw;
                    Columns.Add(Polje);
                    return;
                    }
                #endregion
                #region Date size SmallDate
                // DateTime columns marked SmallDate (created from TIMESTAMP) skip the date picker
                // and fall through to a text box that shows the full format.
                if (fType == typeof(DateTime) && (string)dt.Columns[BindName].ExtendedProperties[Const.ExtPropTimeStamp] != Const.SmallDate)
                    {
                    DateColumn Polje = new DateColumn();
                    Polje.Name = BindName;
                    Polje.HeaderText = Capt;
                    Polje.DataPropertyName = BindName;
                    Polje.Width = cw;
                    Columns.Add(Polje);
                    return;
                    }
                #endregion
                var dgvColumn = new DataGridViewTextBoxColumn();
                // MaxLength is -1 when no limit is set, so only a positive length caps input.
                if (MaxLength > 0) dgvColumn.MaxInputLength = MaxLength;
                // alignment
                if (ct > 0)
                    {
                    if (ct == 1) // Center
                        {
                        dgvColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        }
                    else // Right
                        {
                        dgvColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        }
                    }
                else // Left
                    {
                    dgvColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    }
                dgvColumn.Name = BindName;
                dgvColumn.HeaderText = Capt;
                dgvColumn.DataPropertyName = BindName;
                dgvColumn.Width = cw;
                if (fType == typeof(DateTime))
                    {
                    dgvColumn.DefaultCellStyle.Format = Const.StdDateFormat;
                    // A limit of 19 characters allows a full date plus time such as "31.12.2024
                    // 23:59:59".
                    dgvColumn.MaxInputLength = 19;
                    }
                if (fType == typeof(double))
                    {
                    // The shared dnStyle replaces the alignment chosen above; it is always
                    // right-aligned.
                    dgvColumn.DefaultCellStyle = dnStyle;
                    dgvColumn.MaxInputLength = 15;
                    }
                Columns.Add(dgvColumn);
                }
            }
        #endregion
        /// <summary>
        /// Builds one column per table column, sizing each from its caption and MaxLength. Unlike
        /// ColArray, it does not store definition strings, so SumEditBox and the sum methods cannot
        /// be used after it.
        /// </summary>
        public void StyleFromTable()
            {
            DataView dv = (DataView)DataSource;
            dt = dv.Table; // Define Table of DataView elements
            Columns.Clear();
            gridWidth = 20; // Back column width
            for (int i = 0; i < dt.Columns.Count; i++)
                {
                string HeaderName = dt.Columns[i].Caption;
                string BindName = dt.Columns[i].ColumnName;
                if (HeaderName == Const.Empty)
                    HeaderName = BindName;
                Type dType = dt.Columns[i].DataType;
                int MaxLength = dt.Columns[i].MaxLength;
                // Define cw
                // calc char with
                int x = 9;
                if (MaxLength < 6)
                    x = 11;
                int ct = 0;
                int cw = 40;
                if (HeaderName.Length * x > cw)
                    cw = HeaderName.Length * x;
                if (cw < MaxLength * x)
                    cw = MaxLength * x;
                if (cw > 300)
                    cw = 300;
                // Dates and doubles get fixed widths that override the estimate: 90 for a date,
                // 140 for a SmallDate timestamp, and 100 for a double.
                if (dType == typeof(DateTime))
                    {
                    ct = 1;
                    cw = 90;
                    if ((string)dt.Columns[i].ExtendedProperties[Const.ExtPropTimeStamp] == Const.SmallDate)
                        cw = 140;
                    }
                if (dType == typeof(double))
                    {
                    ct = 2;
                    cw = 100;
                    }
                if (dType == typeof(Int16))
                    {
                    ct = 1;
                    // A pick-list column widens to fit its longest option, e.g. 12 characters
                    // times 9 gives 108, up to the 300 cap.
                    string[] e = (string[])dt.Columns[i].ExtendedProperties[Const.ExtPropEnum];
                    if (e != null)
                        {
                        int l = 0;
                        foreach (string el in e)
                            {
                            if (el.Length > l) l = el.Length;
                            }
                        if (cw < l * x)
                            cw = l * x;
                        if (cw > 300)
                            cw = 300;
                        }
                    }
                // Short strings (under 6 characters) are centered, like codes.
                if (dType == typeof(string) && MaxLength < 6)
                    {
                    ct = 1;
                    }
                AddColumn(HeaderName, ct, BindName, cw);
                }
            }
        void SetFormWidth()
            {
            int width = gridWidth;
            // The form is capped at the primary screen width minus 16 pixels for the window
            // borders, then centered horizontally.
            int SsW = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            if (width > SsW - 16) width = SsW - 16;
            // Assumes the grid has a parent; this throws if it is called before the grid is placed
            // on a form.
            this.Parent.Width = width + 16;
            this.Width = width;
            this.Parent.Left = (SsW - this.Parent.Width) / 2;
            }
        /// <summary>
        /// Adjust column width proportional to gridWidth
        /// </summary>
        void SetColWidth()
            {
            // Scales the columns so their sum fits the grid's inner width. E.g. a 620-pixel grid
            // with gridWidth 1020 gives a ratio of 600/1000 = 0.6, so a 200-pixel column becomes
            // 120.
            double ratio = (double)(this.Width - 20) / (gridWidth - 20);
            foreach (DataGridViewColumn column in this.Columns)
                {
                // Convert.ToInt16 rounds and throws above 32767.
                column.Width = Convert.ToInt16(column.Width * ratio);
                }
            }
        /// <summary>
        /// Set Adjust control Width
        /// </summary>
        public int AdjustWidth
            {
            set { adjustWidth = value; }
            get { return adjustWidth; }
            }
        #region Set KeyDown of control if it is by contumer ColKeyDown
        /// <summary>
        /// Editing controls are added as children, so hooking KeyDown here, recursively, sends keys
        /// typed inside an editor to ColKeyDown too.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
            {
            SetKeyDown(e.Control);
            base.OnControlAdded(e);
            }
        protected override void OnControlRemoved(ControlEventArgs e)
            {
            RemoveKeyDown(e.Control);
            base.OnControlRemoved(e);
            }
        void SetKeyDown(Control c)
            {
            c.KeyDown += new KeyEventHandler(ChildKeyDown);
            // The handlers also follow controls added or removed later under this child, so any
            // depth stays hooked.
            c.ControlAdded += new ControlEventHandler(SetChildKeyDown);
            c.ControlRemoved += new ControlEventHandler(RemoveChildKeyDown);
            foreach (Control childControl in c.Controls)
                SetKeyDown(childControl);
            }
        void RemoveKeyDown(Control c)
            {
            // Removing uses new delegates, which equal the added ones because they have the same
            // target and method.
            c.KeyDown -= new KeyEventHandler(ChildKeyDown);
            c.ControlAdded -= new ControlEventHandler(SetChildKeyDown);
            c.ControlRemoved -= new ControlEventHandler(RemoveChildKeyDown);
            foreach (Control childControl in c.Controls)
                RemoveKeyDown(childControl);
            }
        void SetChildKeyDown(object sender, ControlEventArgs e)
            {
            SetKeyDown(e.Control);
            }
        void RemoveChildKeyDown(object sender, ControlEventArgs e)
            {
            RemoveKeyDown(e.Control);
            }
        void ChildKeyDown(object sender, KeyEventArgs e)
            {
            if (passing) passedKey = e;
            if (ColKeyDown != null) ColKeyDown(this, e);
            }
        bool passing;
        KeyEventArgs passedKey;
        /// <summary>
        /// Under Mono the grid hands each key to its editor, then handles the key itself; the
        /// editor's key is kept so that ColKeyDown is raised once.
        /// </summary>
        protected override bool ProcessKeyEventArgs(ref Message m)
            {
            passing = true;
            try
                {
                return base.ProcessKeyEventArgs(ref m);
                }
            finally
                {
                passing = false;
                passedKey = null;
                }
            }
        /// <summary>
        /// Under Mono a text cell's editor takes the focus and keeps Page Down for itself, so the
        /// key is handed to the grid's own key handling here, as the other editors' keys are.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
            {
            if (m.Msg == 0x100 && (Keys)(int)m.WParam == Keys.Next && ExitTo != null && !passing
                && IsCurrentCellInEditMode && Type.GetType("Mono.Runtime") != null)
                return ProcessDataGridViewKey(new KeyEventArgs(Keys.Next | ModifierKeys));
            return base.ProcessKeyPreview(ref m);
            }
        #endregion
        #region SumEditBox
        /// <summary>
        /// Sumary fields at selected  user designed place
        /// </summary>
        /// <param name="Sumary">Panel with controls</param>
        /// <returns></returns>
        public int SumEditBox(Panel Sumary)
            {
            int w = 0;
            bool first = true;

            for (int k = 0; k < columns.Length; k++)
                {
                int cw = Columns[k].Width;
                string polje = columns[k];
                string[] Elem = polje.Split('|');
                if (Elem.Length > 4) // Sumary is defined in 5 posion with T
                    {
                    // The view must contain an "S"-prefixed column for each summed field, or the
                    // binding fails.
                    string BindName = "S" + Elem[0].Trim(); // n leter of elem[0]
                    if (first) // Label only one time
                        {
                        first = false;
                        var lb = new Label();
                        // If the first summed column is the first column, w is 0 and the label
                        // sits at a negative x, partly off the panel.
                        lb.Location = new System.Drawing.Point(w - 80, 1);
                        lb.Name = "Sumary";
                        lb.Size = new System.Drawing.Size(80, 22);
                        lb.TabIndex = 0;
                        lb.Text = "SUMARY";
                        lb.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                        Sumary.Controls.Add(lb);
                        }
                    NumEdit gNE = new NumEdit();
                    gNE.Location = new System.Drawing.Point(w, 1);
                    gNE.Name = BindName;
                    gNE.Size = new System.Drawing.Size(cw, 22);
                    gNE.TabIndex = 0;
                    gNE.Text = "0.00";
                    gNE.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                    gNE.Value = 0.0;
                    gNE.TabStop = false;
                    Sumary.Controls.Add(gNE);
                    // Add DataBinding
                    var Binding = new Binding("Value", DataSource, BindName);
                    gNE.DataBindings.Add(Binding);
                    }
                w += cw;
                }
            return w; // maximum array width
            }
        /// <summary>
        /// Fild Sumary field from spesified DataView
        /// </summary>
        /// <param name="View">DataView from source</param>
        public void SumaryFieldFill(DataView View)
            {
            for (int i = 0; i < View.Count; i++)
                {
                for (int k = 0; k < columns.Length; k++)
                    {
                    string polje = columns[k];
                    string[] Elem = polje.Split('|');
                    if (Elem.Length > 4) // Sumary is defined in 5 posion with T
                        {
                        string BindName = Elem[0].Trim();

                        string key = "S" + BindName;

                        double prethodni = 0;
                        if (i > 0) prethodni = Convert.ToDouble(View[i - 1][key]);
                        // A null value adds nothing to the running total.
                        View[i][key] = prethodni + (View[i][BindName] is DBNull ? 0 : Convert.ToDouble(View[i][BindName]));
                        }
                    }
                }
            }
        /// <summary>
        /// Moves existing panel controls under their columns after widths change. Names are matched
        /// case-insensitively on the "S"-prefixed bind name that SumEditBox gives them.
        /// </summary>
        public int ArageSumary(Panel Sumary)
            {
            int w = 0;
            bool first = true;

            for (int k = 0; k < columns.Length; k++)
                {
                int cw = Columns[k].Width;
                string polje = columns[k];
                string[] Elem = polje.Split('|');
                foreach (Control c in Sumary.Controls)
                    {
                    if (c.Name.ToUpper() == ("S" + Elem[0].Trim()).ToUpper())
                        {
                        c.Left = w;
                        c.Width = cw;
                        if (first)
                            {
                            first = false;
                            // SumEditBox adds the summary label first.
                            Sumary.Controls[0].Left = w - 80;
                            }
                        }
                    }
                w += cw;
                }
            return w; // maximum array width
            }
        #endregion
        }
    }
