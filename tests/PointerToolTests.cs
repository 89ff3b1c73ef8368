/*
 * Drives a shown PdfViewer by calling its page view's protected mouse handlers and its search
 * box's key handler through reflection, using the three-page PDF and form from ViewerTests. The
 * checks cover the cursor mode, which decides whether a press pans or starts a text selection.
 * They also cover a drag that copies the words it encloses to the clipboard unless TextSelecting
 * is cancelled, a link click that raises LinkClicked and moves to the target page unless
 * cancelled, and a search whose match options come from the SearchDialogShowing handler. A last
 * test closes a ProgressPanel with its button.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ceTe.BelleTor.Viewer;
using Xunit;

public class PointerToolTests
{
    /// <summary>Sends a left-button mouse event (OnMouseDown, OnMouseMove, OnMouseUp) to the page view.</summary>
    static void Mouse(PdfViewer viewer, string handler, int x, int y)
    {
        // Single throws unless the viewer holds exactly one ViewerControl.
        ViewerControl view = viewer.Controls.OfType<ViewerControl>().Single();
        // The method is looked up on Control, but Invoke still dispatches virtually, so the
        // ViewerControl's override runs.
        typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
    }

    static int CurrentPage(PdfViewer viewer)
    {
        return viewer.Controls.OfType<ViewerControl>().Single().CurrentPage;
    }

    [Fact]
    public void CursorModeChangesTheToolThatGetsTheMouse()
    {
        PdfViewer viewer = ViewerTests.ShowViewer(ViewerTests.MakePdf());
        // A nullable value stays null until CursorModeChanged actually fires.
        CursorMode? changed = null;
        int selecting = 0;
        viewer.CursorModeChanged += (s, e) => changed = e.CursorMode;
        viewer.TextSelecting += (s, e) => selecting++;

        // Pan is the starting mode, and a press and release in it raise no TextSelecting.
        Assert.Equal(CursorMode.Pan, viewer.CursorMode);
        Mouse(viewer, "OnMouseDown", 100, 100);
        Mouse(viewer, "OnMouseUp", 100, 100);
        Assert.Equal(0, selecting);

        viewer.CursorMode = CursorMode.SelectText;
        Assert.Equal(CursorMode.SelectText, changed);
        Mouse(viewer, "OnMouseDown", 100, 100);
        // In SelectText mode the press alone raises TextSelecting once.
        Assert.Equal(1, selecting);
    }

    [Fact]
    public void DraggingSelectsTheWordsInsideUnlessCancelled()
    {
        PdfViewer viewer = ViewerTests.ShowViewer(ViewerTests.MakePdf());
        viewer.CursorMode = CursorMode.SelectText;
        bool cancel = true;
        viewer.TextSelecting += (s, e) => e.Cancel = cancel;
        // Presetting the clipboard shows whether a selection overwrote it.
        Clipboard.SetText("before");

        // "Hello World" stands at y 700 of the 842-point page, so about 143 pixels down the view.
        Mouse(viewer, "OnMouseDown", 55, 125);
        // The drag from y 125 to y 165 spans the text row at about 143 pixels, and x 55 to 250
        // covers both words.
        Mouse(viewer, "OnMouseMove", 250, 165);
        Mouse(viewer, "OnMouseUp", 250, 165);
        // A cancelled selection copies nothing, so the preset text survives.
        Assert.Equal("before", Clipboard.GetText());

        cancel = false;
        Mouse(viewer, "OnMouseDown", 55, 125);
        Mouse(viewer, "OnMouseMove", 250, 165);
        Mouse(viewer, "OnMouseUp", 250, 165);
        Assert.Equal("Hello World", Clipboard.GetText());
    }

    [Fact]
    public void ClickOnAnInternalLinkShowsItsPageUnlessCancelled()
    {
        PdfViewer viewer = ViewerTests.ShowViewer(ViewerTests.MakePdf());
        bool cancel = true;
        int clicked = 0;
        // Each click is counted before the handler decides whether to cancel.
        viewer.LinkClicked += (s, e) => { clicked++; e.Cancel = cancel; };

        // The link covers y 600 to 620 of page 1: 232 to 252 pixels down the view.
        Mouse(viewer, "OnMouseDown", 100, 240);
        Mouse(viewer, "OnMouseUp", 100, 240);
        Assert.Equal(1, clicked);
        // The cancelled click still raised the event, but the view stays on the first page, index
        // 0.
        Assert.Equal(0, CurrentPage(viewer));

        cancel = false;
        Mouse(viewer, "OnMouseDown", 100, 240);
        Mouse(viewer, "OnMouseUp", 100, 240);
        Assert.Equal(2, clicked);
        // Index 2 is the third page, the link's target; page numbers here are zero-based.
        Assert.Equal(2, CurrentPage(viewer));
    }

    /// <summary>Types the text into the toolbar's search box and presses Enter.</summary>
    static SearchDialog EnterSearch(PdfViewer viewer, string text)
    {
        // The search box is found as the single SearchBox item of the viewer's single ToolStrip.
        SearchBox box = viewer.Controls.OfType<ToolStrip>().Single().Items.OfType<SearchBox>().Single();
        box.Text = text;
        typeof(SearchBox).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
        // This gives null when no SearchDialog opened, as when SearchDialogShowing cancels.
        return Application.OpenForms.OfType<SearchDialog>().SingleOrDefault();
    }

    [Fact]
    public void SearchFindsTheWordAsTheMatchOptionsSay()
    {
        PdfViewer viewer = ViewerTests.ShowViewer(ViewerTests.MakePdf());
        bool cancel = true;
        // Besides cancelling, the handler presets MatchCase, which the dialog should show.
        viewer.SearchDialogShowing += (s, e) => { e.Cancel = cancel; e.MatchOption = MatchOptions.MatchCase; };
        Assert.Null(EnterSearch(viewer, "appendix"));

        cancel = false;
        using (SearchDialog dialog = EnterSearch(viewer, "appendix"))
        {
            CheckBox matchCase = dialog.Controls.OfType<CheckBox>().Single(c => c.Text == "Match case");
            Assert.True(matchCase.Checked);
            ((Button)dialog.AcceptButton).PerformClick();
            // With case matched, "appendix" does not match "Appendix", so the page stays at index
            // 0.
            Assert.Equal(0, CurrentPage(viewer));

            matchCase.Checked = false;
            ((Button)dialog.AcceptButton).PerformClick();
            // Without case matching the word is found on the third page, index 2.
            Assert.Equal(2, CurrentPage(viewer));
        }
    }

    [Fact]
    public void ProgressPanelCloseButtonHidesIt()
    {
        using (Form form = new Form())
        {
            ProgressPanel panel = new ProgressPanel();
            form.Controls.Add(panel);
            form.Show();
            // The panel's only Button is its close button.
            panel.Controls.OfType<Button>().Single().PerformClick();
            Assert.False(panel.Visible);
        }
    }
}
