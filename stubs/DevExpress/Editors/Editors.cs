// Stand-in for DevExpress XtraEditors editors (not served by any registry): only what this project calls, built on System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // An editor hosts one WinForms control (Inner) and keeps its value in EditValue; its settings are Properties.
    public class BaseEdit : ContainerControl
    {
        RepositoryItem properties;
        protected object editValue;
        protected Control Inner;
        public RepositoryItem Properties { get { return properties; } }
        public event EventHandler EditValueChanged;
        internal void SetProperties(RepositoryItem p)
        {
            if (properties != null) properties.OwnerEdit = null;
            properties = p;
            p.OwnerEdit = this;
            ApplyProperties();
        }
        protected void SetInner(Control inner)
        {
            Inner = inner;
            inner.Dock = DockStyle.Fill;
            inner.Click += (s, e) => OnClick(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
            inner.KeyDown += (s, e) => OnKeyDown(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.KeyUp += (s, e) => OnKeyUp(e);
            Controls.Add(inner);
        }
        internal virtual void ApplyProperties()
        {
            if (Inner != null) properties.Appearance.ApplyTo(Inner);
        }
        public virtual object EditValue
        {
            get { return editValue; }
            // Every assignment raises EditValueChanged here, even when the new value equals the
            // old one, whereas DevExpress raises it only when the value actually changes.
            set { editValue = value; ShowValue(); OnEditValueChanged(); }
        }
        protected virtual void ShowValue() { }
        protected void OnEditValueChanged()
        {
            if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
        }
        public override string Text
        {
            get { return Inner != null ? Inner.Text : base.Text; }
            set { if (Inner != null) Inner.Text = value; else base.Text = value; }
        }
        protected override void OnClick(EventArgs e) { base.OnClick(e); properties.RaiseClick(this, e); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); if (Inner != null && Inner.CanFocus) Inner.Focus(); }
    }

    public class TextEdit : BaseEdit
    {
        string lastGood = "";
        bool showing, programmatic;
        public TextEdit() : this(new RepositoryItemTextEdit()) { }
        protected TextEdit(RepositoryItem p)
        {
            Size = new Size(100, 20);
            SetInner(CreateInner());
            Inner.TextChanged += InnerTextChanged;
            SetProperties(p);
        }
        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }
        protected virtual Control CreateInner() { return new TextBox(); }
        protected virtual bool TextIsValue { get { return true; } }
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            TextBox tb = Inner as TextBox;
            if (tb == null) return;
            tb.PasswordChar = Properties.PasswordChar;
            // A MaxLength of zero or less caps the text at 32767 characters in this stub, whereas
            // in DevExpress zero means no limit.
            tb.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            tb.ReadOnly = Properties.ReadOnly || !TextIsValue || (Properties is RepositoryItemButtonEdit && ((RepositoryItemButtonEdit)Properties).TextEditStyle != TextEditStyles.Standard);
        }
        // A typed change the mask does not accept is undone (Text set in code is taken as is); an accepted one becomes the EditValue.
        void InnerTextChanged(object sender, EventArgs e)
        {
            if (showing || !TextIsValue) return;
            string t = Inner.Text;
            if (!programmatic && !Properties.Mask.Accepts(t))
            {
                int pos = Math.Max(0, SelectionStart - (t.Length - lastGood.Length));
                showing = true;
                Inner.Text = lastGood;
                showing = false;
                SelectionStart = Math.Min(pos, lastGood.Length);
                return;
            }
            lastGood = t;
            editValue = t;
            OnTextChanged(EventArgs.Empty);
            OnEditValueChanged();
        }
        protected override void ShowValue()
        {
            showing = true;
            // The text is Convert.ToString of the value, so DisplayFormat and EditFormat are not
            // applied to it here, unlike DevExpress, which formats the shown text with them.
            Inner.Text = TextIsValue ? Convert.ToString(editValue) : Properties.GetDisplayText(editValue);
            lastGood = Inner.Text;
            showing = false;
        }
        public override string Text
        {
            get { return base.Text; }
            set { programmatic = true; try { base.Text = value; } finally { programmatic = false; } }
        }
        public int SelectionStart
        {
            get { return Inner is TextBoxBase ? ((TextBoxBase)Inner).SelectionStart : Inner is ComboBox ? ((ComboBox)Inner).SelectionStart : 0; }
            set { if (Inner is TextBoxBase) ((TextBoxBase)Inner).SelectionStart = value; else if (Inner is ComboBox) ((ComboBox)Inner).SelectionStart = value; }
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() : base(new RepositoryItemTextEdit()) { }
        protected override Control CreateInner() { return new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical }; }
    }

    public class ButtonEdit : TextEdit
    {
        public ButtonEdit() : this(new RepositoryItemButtonEdit()) { }
        protected ButtonEdit(RepositoryItem p) : base(p) { }
        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
        protected virtual bool ShowsButtons { get { return true; } }
        protected override bool TextIsValue { get { return Properties.TextEditStyle != TextEditStyles.HideTextEditor; } }
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (!ShowsButtons) return;
            foreach (Button old in Controls.OfType<Button>().ToList()) { Controls.Remove(old); old.Dispose(); }
            // An empty Buttons collection still shows one ellipsis button here; in DevExpress the
            // collection itself holds that default button from the start.
            List<EditorButton> buttons = Properties.Buttons.Count > 0 ? Properties.Buttons.ToList() : new List<EditorButton> { new EditorButton(ButtonPredefines.Ellipsis) };
            foreach (EditorButton eb in buttons)
            {
                // Pressing an editor button raises Click rather than the ButtonClick event
                // DevExpress raises, and the button kind only picks the glyph.
                Button b = new Button { Text = eb.Glyph, Dock = DockStyle.Right, Width = 22, TabStop = false, Enabled = !Properties.ReadOnly };
                // A button press raises the editor's Click (also on Properties).
                b.Click += (s, e) => OnClick(EventArgs.Empty);
                Controls.Add(b);
            }
            if (!TextIsValue) ShowValue();
        }
    }

    public class ComboBoxEdit : ButtonEdit
    {
        bool itemsDirty = true, syncing;
        public ComboBoxEdit() : base(new RepositoryItemComboBox()) { }
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
        protected ComboBox Combo { get { return (ComboBox)Inner; } }
        protected override bool ShowsButtons { get { return false; } }
        protected override bool TextIsValue { get { return Combo.DropDownStyle == ComboBoxStyle.DropDown; } }
        public event EventHandler SelectedValueChanged;
        protected override Control CreateInner()
        {
            ComboBox cb = new ComboBox();
            cb.DropDown += (s, e) => EnsureItems();
            cb.HandleCreated += (s, e) => EnsureItems();
            cb.SelectedIndexChanged += (s, e) =>
            {
                if (syncing) return;
                editValue = cb.SelectedItem;
                if (SelectedValueChanged != null) SelectedValueChanged(this, e);
                OnEditValueChanged();
            };
            return cb;
        }
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Combo.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            Combo.MaxDropDownItems = Math.Max(1, Math.Min(100, Properties.DropDownRows));
            Combo.Enabled = !Properties.ReadOnly;
            itemsDirty = true;
        }
        // The combo's list is refilled from Properties.Items when they changed, keeping the selected item.
        protected void EnsureItems()
        {
            if (!itemsDirty) return;
            itemsDirty = false;
            syncing = true;
            object sel = Combo.SelectedItem;
            Combo.BeginUpdate();
            Combo.Items.Clear();
            Combo.Items.AddRange(Properties.Items.ToArray());
            Combo.EndUpdate();
            if (sel != null) Combo.SelectedIndex = Combo.Items.IndexOf(sel);
            syncing = false;
        }
        public int SelectedIndex
        {
            get { EnsureItems(); return Combo.SelectedIndex; }
            set { EnsureItems(); Combo.SelectedIndex = value; }
        }
        public override object EditValue
        {
            get { EnsureItems(); return Combo.DropDownStyle == ComboBoxStyle.DropDownList ? Combo.SelectedItem : Combo.Text; }
            set { base.EditValue = value; }
        }
        protected override void ShowValue()
        {
            EnsureItems();
            int i = editValue == null ? -1 : Combo.Items.IndexOf(editValue);
            if (i < 0 && editValue != null) i = Properties.Items.Select(Convert.ToString).ToList().IndexOf(Convert.ToString(editValue));
            if (Combo.DropDownStyle == ComboBoxStyle.DropDownList || i >= 0) Combo.SelectedIndex = i;
            else Combo.Text = Convert.ToString(editValue);
        }
    }

    public class LookUpEdit : ButtonEdit
    {
        class Entry { public object Value; public string Text; public override string ToString() { return Text; } }
        bool syncing;
        public LookUpEdit() : base(new RepositoryItemLookUpEdit()) { }
        public new RepositoryItemLookUpEdit Properties { get { return (RepositoryItemLookUpEdit)base.Properties; } }
        ComboBox Combo { get { return (ComboBox)Inner; } }
        protected override bool ShowsButtons { get { return false; } }
        protected override bool TextIsValue { get { return false; } }
        protected override Control CreateInner()
        {
            // The editor is a plain drop-down list with one text per row, not the column popup of
            // DevExpress, so Properties.Columns has no effect on what it shows.
            ComboBox cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            cb.SelectedIndexChanged += (s, e) =>
            {
                if (syncing || cb.SelectedItem == null) return;
                editValue = ((Entry)cb.SelectedItem).Value;
                OnEditValueChanged();
            };
            return cb;
        }
        // The list holds an empty entry for null, then one entry per row: its display member, standing for its value member.
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            RepositoryItemLookUpEdit p = Properties;
            syncing = true;
            Combo.BeginUpdate();
            Combo.Items.Clear();
            // DevExpress shows no such blank row in its popup list.
            Combo.Items.Add(new Entry { Value = null, Text = "" });
            DataTable t = p.Table;
            if (t != null && t.Columns.Contains(p.ValueMember))
                foreach (DataRow r in p.Rows)
                    Combo.Items.Add(new Entry { Value = r[p.ValueMember], Text = p.RowText(r) });
            Combo.EndUpdate();
            Combo.Enabled = !p.ReadOnly;
            syncing = false;
            ShowValue();
        }
        protected override void ShowValue()
        {
            syncing = true;
            int i = 0;
            if (editValue != null && !(editValue is DBNull))
                for (int k = 1; k < Combo.Items.Count; k++)
                    if (RepositoryItemLookUpEdit.KeyMatches(((Entry)Combo.Items[k]).Value, editValue)) { i = k; break; }
            Combo.SelectedIndex = Combo.Items.Count > 0 ? i : -1;
            syncing = false;
        }
    }

    public class DateEdit : ButtonEdit
    {
        bool syncing;
        public DateEdit() : base(new RepositoryItemDateEdit()) { }
        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }
        protected override bool ShowsButtons { get { return false; } }
        protected override bool TextIsValue { get { return false; } }
        DateTimePicker Picker { get { return (DateTimePicker)Inner; } }
        protected override Control CreateInner()
        {
            DateTimePicker dp = new DateTimePicker { Format = DateTimePickerFormat.Short };
            dp.ValueChanged += (s, e) => { if (syncing) return; editValue = dp.Value; OnEditValueChanged(); };
            return dp;
        }
        internal override void ApplyProperties() { base.ApplyProperties(); Picker.Enabled = !Properties.ReadOnly; }
        protected override void ShowValue()
        {
            syncing = true;
            // A null or DBNull value leaves the picker on its previous date, whereas DevExpress
            // shows an empty editor; the picker also keeps the short date format and ignores
            // DisplayFormat.
            if (editValue is DateTime) Picker.Value = (DateTime)editValue;
            syncing = false;
        }
    }

    public class CheckEdit : BaseEdit
    {
        bool syncing;
        public CheckEdit()
        {
            Size = new Size(75, 19);
            CheckBox cb = new CheckBox();
            cb.CheckedChanged += (s, e) =>
            {
                if (syncing) return;
                editValue = cb.Checked ? Properties.ValueChecked : Properties.ValueUnchecked;
                if (CheckedChanged != null) CheckedChanged(this, e);
                Properties.RaiseCheckedChanged(this);
                OnEditValueChanged();
            };
            SetInner(cb);
            SetProperties(new RepositoryItemCheckEdit());
            editValue = Properties.ValueUnchecked;
        }
        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }
        CheckBox Box { get { return (CheckBox)Inner; } }
        public event EventHandler CheckedChanged;
        public bool Checked { get { return Box.Checked; } set { Box.Checked = value; } }
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Box.Text = Properties.Caption;
            Box.AutoCheck = !Properties.ReadOnly;
            if (Properties.AutoWidth) Width = Box.PreferredSize.Width + 4;
        }
        protected override void ShowValue()
        {
            bool c = Equals(editValue, Properties.ValueChecked) || (editValue != null && Convert.ToString(editValue) == Convert.ToString(Properties.ValueChecked));
            if (c == Box.Checked) return;
            Box.Checked = c;
        }
        public override object EditValue
        {
            get { return editValue; }
            set { syncing = true; base.EditValue = value; syncing = false; }
        }
    }

    public class PictureEdit : BaseEdit
    {
        public PictureEdit() { Size = new Size(100, 96); SetInner(new PictureBox()); SetProperties(new RepositoryItemPictureEdit()); }
        public new RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)base.Properties; } }
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            PictureSizeMode m = Properties.SizeMode;
            ((PictureBox)Inner).SizeMode = m == PictureSizeMode.Zoom ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.CenterImage;
        }
        protected override void ShowValue()
        {
            Image img = editValue as Image;
            if (img == null && editValue is byte[] && ((byte[])editValue).Length > 0) img = Image.FromStream(new MemoryStream((byte[])editValue));
            ((PictureBox)Inner).Image = img;
        }
    }
}
