/*
 * Typed Entity Framework ObjectContext for the EntitySampleEntities container. It exposes the
 * Employee set for LINQ queries and object tracking, and it wraps four store functions as typed
 * methods. Each wrapper builds one ObjectParameter per argument and passes them to ExecuteFunction
 * under the import's name. Every constructor turns lazy loading on.
 */
namespace CRUDentity
{
    using System;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    
    public class EntitySampleEntities : ObjectContext
    {
        /// <summary>
        /// Reads the connection string named EntitySampleEntities from configuration. The second
        /// argument is the default container, which resolves set names such as Employees.
        /// </summary>
        public EntitySampleEntities()
            : base("name=EntitySampleEntities", "EntitySampleEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        public EntitySampleEntities(string connectionString)
            : base(connectionString, "EntitySampleEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        public EntitySampleEntities(EntityConnection connection)
            : base(connection, "EntitySampleEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Created on first read and then cached, so within one context every read of Employees
        /// returns the same ObjectSet instance.
        /// </summary>
        private ObjectSet<Employee> _Employees;
    
        public ObjectSet<Employee> Employees
        {
            get
            {
                if ((_Employees == null))
                {
                    _Employees = CreateObjectSet<Employee>("Employees");
                }
                return _Employees;
            }
        }
    
        public void AddToEmployees(Employee employee)
        {
            // Only attaches the object in the Added state. Nothing reaches the database until
            // SaveChanges runs on this context.
            base.AddObject("Employees", employee);
        }

        public int InsertData(Nullable<int> iD, string empName, string empAddress)
        {
            ObjectParameter iDParameter;
            // A null argument still produces a parameter, typed int with no value, so the function
            // always receives all three parameters. For example, InsertData(null, "A", null) sends
            // ID as a typed null, EmpName as "A" and EmpAddress as a typed null.
            if (iD.HasValue)
            {
                iDParameter = new ObjectParameter("ID", iD);
            }
            else
            {
                iDParameter = new ObjectParameter("ID", typeof(int));
            }
    
            ObjectParameter empNameParameter;
            if (empName != null)
            {
                empNameParameter = new ObjectParameter("EmpName", empName);
            }
            else
            {
                empNameParameter = new ObjectParameter("EmpName", typeof(string));
            }
    
            ObjectParameter empAddressParameter;
            if (empAddress != null)
            {
                empAddressParameter = new ObjectParameter("EmpAddress", empAddress);
            }
            else
            {
                empAddressParameter = new ObjectParameter("EmpAddress", typeof(string));
            }
    
            // Returns the count that ExecuteFunction reports for the store function.
            return base.ExecuteFunction("InsertData", iDParameter, empNameParameter, empAddressParameter);
        }
    
        public ObjectResult<selectData_Result> selectData()
        {
            // Maps each result row to selectData_Result by column name. An ObjectResult can be
            // enumerated only once, so callers copy it first.
            return base.ExecuteFunction<selectData_Result>("selectData");
        }
    
        public int deleteEmp(Nullable<int> iD)
        {
            ObjectParameter iDParameter;
            if (iD.HasValue)
            {
                iDParameter = new ObjectParameter("ID", iD);
            }
            else
            {
                iDParameter = new ObjectParameter("ID", typeof(int));
            }
    
            return base.ExecuteFunction("deleteEmp", iDParameter);
        }
    
        /// <summary>
        /// Follows the same parameter rules as InsertData: a missing value is sent as a typed null,
        /// not omitted.
        /// </summary>
        public int updateEmp(Nullable<int> iD, string empName, string empAddress)
        {
            ObjectParameter iDParameter;
            if (iD.HasValue)
            {
                iDParameter = new ObjectParameter("ID", iD);
            }
            else
            {
                iDParameter = new ObjectParameter("ID", typeof(int));
            }
    
            ObjectParameter empNameParameter;
            if (empName != null)
            {
                empNameParameter = new ObjectParameter("EmpName", empName);
            }
            else
            {
                empNameParameter = new ObjectParameter("EmpName", typeof(string));
            }
    
            ObjectParameter empAddressParameter;
            if (empAddress != null)
            {
                empAddressParameter = new ObjectParameter("EmpAddress", empAddress);
            }
            else
            {
                empAddressParameter = new ObjectParameter("EmpAddress", typeof(string));
            }
    
            return base.ExecuteFunction("updateEmp", iDParameter, empNameParameter, empAddressParameter);
        }
    }
}
