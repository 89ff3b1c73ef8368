/*
 * The constructor reads the page printer's first range and the print document's printer, so both
 * must be set up before the dialog is built; nothing changes until the form closes with OK, when
 * the chosen printer and pages are written back.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

/// <summary>
/// Picks the printer (the default one selected) and the pages from and to (the whole document by
/// default); OK hands both on to the print document and the page printer.
/// </summary>
internal class PrintDialogForm : Form
{
    PrintDocument _printDocument;
    PagePrinter _pagePrinter;
    ComboBox _printers = new ComboBox();
    NumericUpDown _from = new NumericUpDown();
    NumericUpDown _to = new NumericUpDown();

    internal PrintDialogForm(ViewerControl viewer, PrintDocument printDocument, PagePrinter pagePrinter)
    {
        _printDocument = printDocument;
        _pagePrinter = pagePrinter;
        Text = "Print";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MinimizeBox = MaximizeBox = ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(300, 110);

        _printers.DropDownStyle = ComboBoxStyle.DropDownList;
        foreach (string printer in PrinterSettings.InstalledPrinters)
        {
            _printers.Items.Add(printer);
        }
        // A name not among the installed printers leaves no item selected, and the check on
        // closing then keeps the print document's printer.
        _printers.SelectedItem = printDocument.PrinterSettings.PrinterName;
        _printers.SetBounds(70, 10, 220, 20);

        // The spin boxes show one-based numbers: a first range of 0 to 9 lets each box run from 1
        // to 10, so the pages cannot go outside it.
        PageRange all = pagePrinter.Ranges[0];
        foreach (NumericUpDown box in new[] { _from, _to })
        {
            box.Minimum = all.First + 1;
            box.Maximum = all.Last + 1;
        }
        _from.Value = all.First + 1;
        _to.Value = all.Last + 1;
        _from.SetBounds(70, 42, 70, 20);
        _to.SetBounds(220, 42, 70, 20);

        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        ok.SetBounds(130, 78, 75, 24);
        cancel.SetBounds(215, 78, 75, 24);
        AcceptButton = ok;
        CancelButton = cancel;

        Controls.AddRange(new Control[] {
            new Label { Text = "Printer", Bounds = new Rectangle(10, 12, 60, 20) }, _printers,
            new Label { Text = "Pages", Bounds = new Rectangle(10, 44, 60, 20) }, _from,
            new Label { Text = "to", Bounds = new Rectangle(160, 44, 50, 20) }, _to, ok, cancel });
    }

    /// <summary>
    /// Every close comes through here, so only an OK result touches the print document and the page
    /// printer.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);
        if (DialogResult != DialogResult.OK) return;
        if (_printers.SelectedItem != null)
        {
            _printDocument.PrinterSettings.PrinterName = (string)_printers.SelectedItem;
        }
        PageRange range = new PageRange();
        // The boxes may be set in either order: from 7 to 3 gives First 2 and Last 6.
        range.First = (int)Math.Min(_from.Value, _to.Value) - 1;
        range.Last = (int)Math.Max(_from.Value, _to.Value) - 1;
        // One range replaces every range the page printer held.
        _pagePrinter.Ranges = new[] { range };
    }
}
