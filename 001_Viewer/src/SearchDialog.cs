/*
 * Seeds the text box and the check boxes from the given text and flags, then on each Find click
 * rebuilds the flags from the boxes and asks the viewer to search, writing Not found into the
 * label or clearing it.
 */
using System.Drawing;
using System.Windows.Forms;
using ceTe.BelleTor.Viewer;

/// <summary>
/// A small search dialog: the text, Match case and Whole word, and a Find button that searches
/// the viewer's pages from the current page on.
/// </summary>
internal class SearchDialog : Form
{
    ViewerControl _viewer;
    TextBox _text = new TextBox();
    CheckBox _matchCase = new CheckBox { Text = "Match case" };
    CheckBox _wholeWord = new CheckBox { Text = "Whole word" };
    Label _result = new Label();

    internal SearchDialog(ViewerControl viewer, string text, MatchOptions options)
    {
        _viewer = viewer;
        Text = "Search";
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        ShowInTaskbar = false;
        ClientSize = new Size(260, 100);
        _text.Text = text;
        _text.SetBounds(10, 10, 160, 20);
        // Each box is checked when its own flag is set, whatever other flags are set with it.
        _matchCase.Checked = (options & MatchOptions.MatchCase) != 0;
        _matchCase.SetBounds(10, 40, 120, 20);
        _wholeWord.Checked = (options & MatchOptions.WholeWord) != 0;
        _wholeWord.SetBounds(130, 40, 120, 20);
        _result.SetBounds(10, 70, 160, 20);
        Button find = new Button { Text = "Find" };
        find.SetBounds(180, 8, 70, 24);
        find.Click += delegate
        {
            // Both boxes checked give MatchCase | WholeWord, value 3; neither gives None.
            MatchOptions chosen = (_matchCase.Checked ? MatchOptions.MatchCase : MatchOptions.None) | (_wholeWord.Checked ? MatchOptions.WholeWord : MatchOptions.None);
            _result.Text = _viewer.Find(_text.Text, chosen) ? "" : "Not found";
        };
        // Enter in the text box runs the same Find handler as the button.
        AcceptButton = find;
        Controls.AddRange(new Control[] { _text, _matchCase, _wholeWord, _result, find });
    }
}
