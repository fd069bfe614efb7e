/*
 * Same employee page as crud, but inserts, deletes, updates and the grid go through the context's
 * typed function imports instead of raw SQL text. The next-ID suggestion, dropdowns and edit
 * lookup still query the Employees set with LINQ. Handlers keep the same order: change the data,
 * reload the grid, then recompute the next ID and rebind the dropdowns when IDs may have changed.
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
    public partial class crud1 : System.Web.UI.Page
    {
        EntitySampleEntities entities = new EntitySampleEntities();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                checkMax();
                loadGrid();
                bindDDL();
            }
        }

        protected void btnInsert_Click(object sender, EventArgs e)
        {
            Page.Validate("g");
            if (Page.IsValid)
            {
                // The ID comes from the box that checkMax filled, not from user input chosen
                // elsewhere.
                entities.InsertData(Convert.ToInt16(txtEmpID.Text), txtEmployeeName.Text, txtAddress.Text);
                loadGrid();
                checkMax();
                bindDDL();
                txtAddress.Text = string.Empty;
                txtEmployeeName.Text = string.Empty;
            }
        }

        public void checkMax()
        {
            // An empty table yields null through the int? cast, so numbering starts at 1000.
            // Otherwise the value is the highest EmpID plus one.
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
            // ToList copies the single-use ObjectResult so the grid binds to a reusable list.
            List<selectData_Result> empResult = entities.selectData().ToList();
            grdEmployess.DataSource = empResult;
            grdEmployess.DataBind();
        }

        public void bindDDL()
        {
            var empIDs = entities.Employees.Select(e => new { EmpID = e.EmpID });
            ddlEmpID.DataSource = empIDs.ToList();
            ddlEmpID.DataTextField = "EmpID";
            ddlEmpID.DataValueField = "EmpID";
            ddlEmpID.DataBind();
            // Inserted after DataBind so binding does not remove it. Index 0 then always holds the
            // placeholder.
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
                // The ID comes from SelectedValue, which DataValueField set to EmpID.
                entities.deleteEmp(Convert.ToInt16(ddlEmpID.SelectedValue));
                loadGrid();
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
                    entities.updateEmp(Convert.ToInt16(ddleditEmpID.SelectedValue), txtedtEmployeeName.Text, txtedtEmpAddress.Text);
                    // An update leaves IDs unchanged, so the dropdowns and the suggested ID stay
                    // as they are.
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
                // At most one row matches the key. With no match, the edit boxes keep their
                // earlier contents.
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
