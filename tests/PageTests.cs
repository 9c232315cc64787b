/*
 * Drives the running page over HTTP the way a browser does. Get fetches the page, and PostBack
 * sends back its hidden fields with __EVENTTARGET set, which stands for a click on a grid link.
 * TextBoxes and AssertReadOnlyRows then check the returned HTML with regular expressions, so every
 * assertion depends on the page's exact markup. The tests assume the database holds the four names
 * in Names, and UpdateWritesTheNewName changes a row and then puts it back.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace DataGridEdit.Tests
{
   //The page that ./start serves, used as a browser uses it.
   public class PageTests
   {
      private const string Url = "http://localhost:8080/WebForm1.aspx";
      //The rows of db/IB_BIBL.sql; row i has TYPEID i and its links are DataGrid1$ctl0<i+1>$ctl0<n>.
      private static readonly string[] Names = { "Book", "Journal", "Article", "Thesis" };

      private static string Get()
      {
         using (WebClient Client = new WebClient())
         {
            return Client.DownloadString(Url);
         }
      }

      //A post back: the form's hidden fields, with __EVENTTARGET set to the link's target.
      private static string PostBack(string Page, string Target, string Text = null)
      {
         NameValueCollection Form = new NameValueCollection();
         // Only hidden inputs whose attributes come in the order type, name, id, value are
         // matched. Their HTML-encoded values are decoded before posting, because UploadValues
         // encodes them again.
         foreach (Match Field in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
         {
            Form[Field.Groups[1].Value] = WebUtility.HtmlDecode(Field.Groups[2].Value);
         }
         Form["__EVENTTARGET"] = Target;
         if (Text != null)
         {
            // Puts the new text into the first text box. The box's name is group 2 of that match.
            // If the page has no text box, indexing the collection throws.
            Form[TextBoxes(Page)[0].Groups[2].Value] = Text;
         }
         using (WebClient Client = new WebClient())
         {
            return Encoding.UTF8.GetString(Client.UploadValues(Url, Form));
         }
      }

      //Each text box's value and name.
      private static MatchCollection TextBoxes(string Page)
      {
         return Regex.Matches(Page, "<input type=\"text\" value=\"([^\"]*)\" name=\"([^\"]+)\"");
      }

      private static void AssertReadOnlyRows(string Page, params string[] Expected)
      {
         Assert.Empty(TextBoxes(Page));
         for (int i = 0; i < Expected.Length; i++)
         {
            // Cells are name then TYPEID. For example, Expected[2] = "Article" must appear as
            // "<td>Article</td><td>2</td>".
            Assert.Contains("<td>" + Expected[i] + "</td><td>" + i + "</td>", Page);
         }
      }

      [Fact]
      public void ListShowsEveryRow()
      {
         AssertReadOnlyRows(Get(), Names);
      }

      [Fact]
      public void EditShowsOneTextBoxWithTheRowsName()
      {
         // ctl02 is row 1 (Journal), and its first link, ctl00, starts editing.
         MatchCollection Boxes = TextBoxes(PostBack(Get(), "DataGrid1$ctl02$ctl00"));
         Assert.Single(Boxes);
         Assert.Equal("Journal", Boxes[0].Groups[1].Value);
      }

      [Fact]
      public void CancelShowsTheRowsUnchanged()
      {
         string Editing = PostBack(Get(), "DataGrid1$ctl02$ctl00");
         // In the row being edited, the second link (ctl01) cancels the edit.
         AssertReadOnlyRows(PostBack(Editing, "DataGrid1$ctl02$ctl01"), Names);
      }

      [Fact]
      public void UpdateWritesTheNewName()
      {
         string Editing = PostBack(Get(), "DataGrid1$ctl03$ctl00");
         // In the row being edited, the first link posts the text box value as the update. The
         // first Get that follows shows that the change was stored.
         AssertReadOnlyRows(PostBack(Editing, "DataGrid1$ctl03$ctl00", "Paper"), "Book", "Journal", "Paper", "Thesis");
         AssertReadOnlyRows(Get(), "Book", "Journal", "Paper", "Thesis");
         // Edits row 2 again and sets it back to "Article", so that the other tests still see the
         // original names.
         PostBack(PostBack(Get(), "DataGrid1$ctl03$ctl00"), "DataGrid1$ctl03$ctl00", "Article");
         AssertReadOnlyRows(Get(), Names);
      }
   }
}
