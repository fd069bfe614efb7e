namespace CRUDentity {
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="EntitySampleModel", Name="Employee")]
    [DataContract(IsReference=true)]
    [Serializable()]
    public class Employee : EntityObject {
        /// <summary>
        /// Create a new Employee object.
        /// </summary>
        /// <param name="empID">Initial value of the EmpID property.</param>
        /// <param name="emp_Name">Initial value of the Emp_Name property.</param>
        /// <param name="emp_Address">Initial value of the Emp_Address property.</param>
        public static Employee CreateEmployee(global::System.Int32 empID, global::System.String emp_Name, global::System.String emp_Address) {
            Employee employee = new Employee();
            employee.EmpID = empID;
            employee.Emp_Name = emp_Name;
            employee.Emp_Address = emp_Address;
            return employee;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 EmpID {
            get {
                return _EmpID;
            }
            set {
                if (_EmpID != value) {
                    ReportPropertyChanging("EmpID");
                    _EmpID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("EmpID");
                }
            }
        }
        private global::System.Int32 _EmpID;
        private global::System.String _Emp_Name;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String Emp_Name {
            get {
                return _Emp_Name;
            }
            set {
                ReportPropertyChanging("Emp_Name");
                _Emp_Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Emp_Name");
            }
        }
        private global::System.String _Emp_Address;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String Emp_Address {
            get {
                return _Emp_Address;
            }
            set {
                ReportPropertyChanging("Emp_Address");
                _Emp_Address = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Emp_Address");
            }
        }
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmComplexTypeAttribute(NamespaceName="EntitySampleModel", Name="selectData_Result")]
    [DataContract(IsReference=true)]
    [Serializable()]
    public class selectData_Result : ComplexObject {
        /// <summary>
        /// Create a new selectData_Result object.
        /// </summary>
        /// <param name="empID">Initial value of the EmpID property.</param>
        /// <param name="emp_Name">Initial value of the Emp_Name property.</param>
        /// <param name="emp_Address">Initial value of the Emp_Address property.</param>
        public static selectData_Result CreateselectData_Result(global::System.Int32 empID, global::System.String emp_Name, global::System.String emp_Address) {
            selectData_Result selectData_Result = new selectData_Result();
            selectData_Result.EmpID = empID;
            selectData_Result.Emp_Name = emp_Name;
            selectData_Result.Emp_Address = emp_Address;
            return selectData_Result;
        }
        private global::System.Int32 _EmpID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 EmpID {
            get {
                return _EmpID;
            }
            set {
                ReportPropertyChanging("EmpID");
                _EmpID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("EmpID");
            }
        }
        private global::System.String _Emp_Name;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String Emp_Name {
            get {
                return _Emp_Name;
            }
            set {
                ReportPropertyChanging("Emp_Name");
                _Emp_Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Emp_Name");
            }
        }
        private global::System.String _Emp_Address;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String Emp_Address {
            get {
                return _Emp_Address;
            }
            set {
                ReportPropertyChanging("Emp_Address");
                _Emp_Address = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Emp_Address");
            }
        }
    }
}
