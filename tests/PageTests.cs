/*
 * Exercises crud.aspx and crud1.aspx over HTTP as a browser would: each test GETs a page,
 * resubmits its hidden inputs with some fields overridden, and reads the table rows, text boxes
 * and drop-down options back out of the returned HTML with regular expressions. All tests work on
 * the same running site and database, so most insert their own employee and assert on that row
 * rather than on fixed contents. One test deletes every employee, which is one reason test
 * parallelization is disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CRUDentity.Tests
{
    // Drives the pages served by start.sh at http://127.0.0.1:8080/ as a browser does: GET, then post the form back.
    public class PageTests
    {
        static readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };
        /// <summary>
        /// Static counter behind default names, so unnamed inserts get Name1, Name2 and so on
        /// across every test in the run.
        /// </summary>
        static int names;

        static string Get(string page)
        {
            return client.GetStringAsync(page).Result;
        }

        static string Post(string page, string html, params string[] fields)
        {
            // Only hidden inputs whose attributes come in the order name, id, value are picked up;
            // values are HTML-decoded so they are posted back as the page holds them, and the
            // later field pairs overwrite any hidden field of the same name.
            Dictionary<string, string> form = Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            HttpResponseMessage response = client.PostAsync(page, new FormUrlEncodedContent(form)).Result;
            // A non-success status throws here and fails the calling test instead of returning an
            // error page.
            return response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        }

        static string Box(string html, string name)
        {
            // The field name is put into the pattern unescaped, and a missing input fails the
            // assertion with that name as its message.
            Match input = Regex.Match(html, "<input[^>]*name=\"" + name + "\"[^>]*>");
            Assert.True(input.Success, name);
            return WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        static List<string> Options(string html, string name)
        {
            string select = Regex.Match(html, "<select name=\"" + name + "\".*?</select>", RegexOptions.Singleline).Value;
            return Regex.Matches(select, "<option[^>]*>([^<]*)</option>").Select(m => m.Groups[1].Value).ToList();
        }

        static List<string> Rows(string html)
        {
            // Only cells without nested tags match; each three-cell row is joined with spaces,
            // e.g. "1001 Name3 Street 1001", so splitting on a space yields the ID first.
            return Regex.Matches(html, "<td>([^<]*)</td><td>([^<]*)</td><td>([^<]*)</td>")
                .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value + " " + m.Groups[3].Value).ToList();
        }

        // Inserts an employee through the page; returns the page after the insert, and the new employee's ID.
        static string Insert(string page, out string id, string name = null)
        {
            string html = Get(page);
            id = Box(html, "txtEmpID");
            name = name ?? "Name" + ++names;
            return Post(page, html, "txtEmpID", id, "txtEmployeeName", name, "txtAddress", "Street " + id, "btnInsert", "Insert");
        }

        [Theory]
        [InlineData("crud.aspx")]
        [InlineData("crud1.aspx")]
        public void OpenListsEveryEmployeeAndProposesHighestPlusOne(string page)
        {
            string id;
            Insert(page, out id, "Opened");
            string html = Get(page);
            List<string> ids = Rows(html).Select(r => r.Split(' ')[0]).ToList();
            Assert.Contains(id + " Opened Street " + id, Rows(html));
            // The proposed ID must be the highest listed ID plus one, e.g. listed IDs 1000 and
            // 1004 give 1005.
            Assert.Equal((ids.Select(int.Parse).Max() + 1).ToString(), Box(html, "txtEmpID"));
            Assert.Equal(new[] { "--Select--" }.Concat(ids), Options(html, "ddlEmpID"));
            Assert.Equal(new[] { "--Select--" }.Concat(ids), Options(html, "ddleditEmpID"));
        }

        [Theory]
        [InlineData("crud.aspx")]
        [InlineData("crud1.aspx")]
        public void OpenProposesOneThousandWhenThereIsNoEmployee(string page)
        {
            string html = Get(page);
            // Skip(1) leaves out the "--Select--" entry, and each delete posts the page returned
            // by the previous one so its hidden fields stay current.
            foreach (string id in Options(html, "ddlEmpID").Skip(1))
            {
                html = Post(page, html, "ddlEmpID", id, "btnDelete", "Delete");
            }
            Assert.Empty(Rows(html));
            Assert.Equal("1000", Box(Get(page), "txtEmpID"));
        }

        [Theory]
        [InlineData("crud.aspx")]
        [InlineData("crud1.aspx")]
        public void InsertSavesUnderTheProposedIdAndRefreshes(string page)
        {
            string id;
            string html = Insert(page, out id, "Inserted");
            Assert.Contains(id + " Inserted Street " + id, Rows(html));
            Assert.Equal((int.Parse(id) + 1).ToString(), Box(html, "txtEmpID"));
            Assert.Contains(id, Options(html, "ddlEmpID"));
            Assert.Contains(id, Options(html, "ddleditEmpID"));
            Assert.Equal("", Box(html, "txtEmployeeName"));
            Assert.Equal("", Box(html, "txtAddress"));
        }

        [Theory]
        [InlineData("crud.aspx")]
        [InlineData("crud1.aspx")]
        public void InsertWithoutNameShowsTheMessageAndSavesNothing(string page)
        {
            string html = Get(page);
            string id = Box(html, "txtEmpID");
            html = Post(page, html, "txtEmpID", id, "txtEmployeeName", "", "txtAddress", "Nowhere", "btnInsert", "Insert");
            Assert.Contains(">Enter the name</span>", html);
            Assert.DoesNotContain(Rows(Get(page)), r => r.StartsWith(id + " "));
        }

        [Theory]
        [InlineData("crud.aspx")]
        [InlineData("crud1.aspx")]
        public void ChoosingAnIdFillsTheEditBoxes(string page)
        {
            string id;
            Insert(page, out id, "Chosen");
            // Posting with __EVENTTARGET set to the drop-down imitates the postback its selection
            // change triggers, without pressing any button.
            string html = Post(page, Get(page), "__EVENTTARGET", "ddleditEmpID", "ddleditEmpID", id);
            Assert.Equal("Chosen", Box(html, "txtedtEmployeeName"));
            Assert.Equal("Street " + id, Box(html, "txtedtEmpAddress"));
        }

        [Theory]
        [InlineData("crud.aspx")]
        [InlineData("crud1.aspx")]
        public void UpdateSavesTheEditedEmployee(string page)
        {
            string id;
            string html = Post(page, Insert(page, out id), "__EVENTTARGET", "ddleditEmpID", "ddleditEmpID", id);
            html = Post(page, html, "ddleditEmpID", id, "txtedtEmployeeName", "Updated", "txtedtEmpAddress", "New street", "btnUpdate", "Update");
            Assert.Contains(id + " Updated New street", Rows(html));
            Assert.Equal("", Box(html, "txtedtEmployeeName"));
            Assert.Equal("", Box(html, "txtedtEmpAddress"));
        }

        [Theory]
        [InlineData("crud.aspx")]
        [InlineData("crud1.aspx")]
        public void DeleteRemovesTheChosenEmployeeAndSelectRemovesNothing(string page)
        {
            string id;
            string html = Insert(page, out id);
            int count = Rows(html).Count;
            // Choosing the "--Select--" entry must delete nothing, so the row count stays the same
            // before the real delete.
            html = Post(page, html, "ddlEmpID", "--Select--", "btnDelete", "Delete");
            Assert.Equal(count, Rows(html).Count);
            html = Post(page, html, "ddlEmpID", id, "btnDelete", "Delete");
            Assert.Equal(count - 1, Rows(html).Count);
            Assert.DoesNotContain(id, Options(html, "ddlEmpID"));
            Assert.DoesNotContain(id, Options(html, "ddleditEmpID"));
        }
    }
}
