/*
 * Web Forms page that lists, adds, edits and deletes employees. Changes and the grid load are sent
 * as raw stored-procedure text through ExecuteStoreCommand and ExecuteStoreQuery. The next-ID
 * suggestion, the two ID dropdowns and the edit lookup use LINQ on the Employees set. Each page
 * instance creates its own context, so nothing is cached across requests. The first load fills the
 * ID box, grid and dropdowns, and each handler re-runs whichever of checkMax, loadGrid and bindDDL
 * its change affects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace CRUDentity
{
    public partial class crud : System.Web.UI.Page
    {
        EntitySampleEntities entities = new EntitySampleEntities();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this, so selections and typed text are not overwritten before the
            // event handlers run.
            if (!IsPostBack)
            {
                checkMax();
                loadGrid();
                bindDDL();
            }
        }

        protected void btnInsert_Click(object sender, EventArgs e)
        {
            // Runs only the validators in group "g", so validators in other groups do not block an
            // insert.
            Page.Validate("g");
            if (Page.IsValid)
            {
                SqlParameter param1 = new SqlParameter("@ID", System.Data.SqlDbType.Int);
                param1.Value = Convert.ToInt16(txtEmpID.Text);
                SqlParameter param2 = new SqlParameter("@EmpName", txtEmployeeName.Text);
                SqlParameter param3 = new SqlParameter("@EmpAddress", txtAddress.Text);
                entities.ExecuteStoreCommand("InsertEmployee @ID,@EmpName,@EmpAddress", param1, param2, param3);
                loadGrid();
                // Runs after the insert so the ID box proposes the next number. That is also why
                // the ID box is not cleared with the others.
                checkMax();
                bindDDL();
                txtAddress.Text = string.Empty;
                txtEmployeeName.Text = string.Empty;
            }
        }

        public void checkMax()
        {
            // The int? cast makes Max return null on an empty table instead of throwing. A highest
            // EmpID of 1004 gives 1005, and an empty table gives 1000.
            int? n = entities.Employees.Max(q => (int?)q.EmpID);
            if (n != null)
            {
                n = n + 1;
                txtEmpID.Text = n.ToString();
            }
            else
            {
                n = 1000;
                txtEmpID.Text = n.ToString();
            }
        }

        public void loadGrid()
        {
            // ExecuteStoreQuery maps result columns to Employee properties by name, and ToList
            // runs it before binding.
            List<Employee> employees = entities.ExecuteStoreQuery<Employee>("SelectEmployee").ToList();
            grdEmployess.DataSource = employees;
            grdEmployess.DataBind();
        }

        public void bindDDL()
        {
            // This query is deferred, so each ToList below runs it against the database again.
            var empIDs = entities.Employees.Select(e => new { EmpID = e.EmpID });
            ddlEmpID.DataSource = empIDs.ToList();
            ddlEmpID.DataTextField = "EmpID";
            ddlEmpID.DataValueField = "EmpID";
            ddlEmpID.DataBind();
            // The placeholder is inserted after DataBind, which would otherwise clear it. The
            // handlers test for this text to detect that nothing is selected.
            ddlEmpID.Items.Insert(0, "--Select--");
            ddleditEmpID.DataSource = empIDs.ToList();
            ddleditEmpID.DataTextField = "EmpID";
            ddleditEmpID.DataValueField = "EmpID";
            ddleditEmpID.DataBind();
            ddleditEmpID.Items.Insert(0, "--Select--");
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (ddlEmpID.SelectedItem.Text != "--Select--")
            {
                SqlParameter param = new SqlParameter("@ID", ddlEmpID.SelectedItem.Text);
                entities.ExecuteStoreCommand("deleteEmp @ID", param);
                loadGrid();
                // All three refreshes are needed because a delete can change the highest ID and
                // removes an entry from both dropdowns.
                checkMax();
                bindDDL();
            }
        }

        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            Page.Validate("g1");
            if (Page.IsValid)
            {
                if (ddleditEmpID.SelectedItem.Text != "--Select--")
                {
                    SqlParameter param1 = new SqlParameter("@ID", System.Data.SqlDbType.Int);
                    param1.Value = Convert.ToInt16(ddleditEmpID.SelectedItem.Text);
                    SqlParameter param2 = new SqlParameter("@EmpName", txtedtEmployeeName.Text);
                    SqlParameter param3 = new SqlParameter("@EmpAddress", txtedtEmpAddress.Text);
                    entities.ExecuteStoreCommand("UpdateEmployee @ID,@EmpName,@EmpAddress", param1, param2, param3);
                    // Only the grid is reloaded: an update changes names and addresses, not the
                    // IDs used by the dropdowns or checkMax.
                    loadGrid();
                    txtedtEmployeeName.Text = string.Empty;
                    txtedtEmpAddress.Text = string.Empty;
                }
            }
        }

        protected void ddleditEmpID_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddleditEmpID.SelectedItem.Text != "--Select--")
            {
                int id = Convert.ToInt16(ddleditEmpID.SelectedValue);
                // EmpID is the entity key, so at most one row matches and the loop fills the boxes
                // at most once. With no match, the boxes keep their previous text.
                var employee = entities.Employees.Where(e1 => e1.EmpID.Equals(id)).Select(m2 => new { Name = m2.Emp_Name, Address = m2.Emp_Address });
                foreach (var emp in employee)
                {
                    txtedtEmployeeName.Text = emp.Name;
                    txtedtEmpAddress.Text = emp.Address;
                }
            }
        }
    }
}
