/*
 * Persists field attributes to the Oracle table t_structure_reporttemplate and reads them back,
 * using a connection string loaded once from app settings by the static constructor.
 * SaveTextControlAttribute walks a template's attribute list and, for each field with a positive
 * field ID, inserts a row under a fresh GUID or updates the existing row by ID. Each insert or
 * update opens its own connection and transaction, rolls back and rethrows on failure, and closes
 * the connection. RetriveAttributeDBList fetches rows whose IDs match the given attributes and
 * maps their columns onto new attribute objects.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OracleClient;
using System.Linq;

namespace StructReport
{
    public class DataAccess
    {
        /// <summary>
        /// Set by the static constructor before any member runs; every connection in this class
        /// uses it.
        /// </summary>
        private static string _connectionString;

        static DataAccess()
        {
            _connectionString = ConfigurationManager.AppSettings.Get("ConnectionString");
        }

        public static void SaveTextControlAttribute(TextControlAttribute textControlAttribute)
        {
            if (textControlAttribute != null && textControlAttribute.AttributeList != null)
            {
                foreach (ApplicationFieldAttribute attribute in textControlAttribute.AttributeList)
                {
                    // Attributes whose field ID is 0 or negative are skipped without notice, so
                    // they are never stored.
                    if (attribute.ApplicationFieldID > 0)
                    {
                        SaveApplicationFieldAttribute(attribute, textControlAttribute.TextControlID);
                    }
                }
            }
        }

        /// <summary>
        /// templateId is written only on insert; an update leaves the row's template unchanged.
        /// </summary>
        private static void SaveApplicationFieldAttribute(ApplicationFieldAttribute attribute, string templateId)
        {
            // A missing ID or "0" means the row does not exist yet. The new GUID is written to the
            // attribute before the insert, and taken back if the insert fails, so a later save
            // inserts the row again.
            if (string.IsNullOrEmpty(attribute.ID) || attribute.ID == "0")
            {
                attribute.ID = Guid.NewGuid().ToString("D");
                InsertAttribute(attribute, templateId);
            }
            else
            {
                UpdateAttribute(attribute);
            }
        }

        private static void AddParameter(OracleCommand command, string name, object value)
        {
            // Maps null to DBNull.Value so a missing name, text or ID is sent as SQL NULL.
            command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        }

        private static void InsertAttribute(ApplicationFieldAttribute attribute, string templateId)
        {
            // The colon-prefixed names are Oracle bind variables; the parameters are added under
            // the same names without the colon.
            string sql = "insert into  t_structure_reporttemplate (ID,templateId, applicationFieldId, applicationFieldName, ApplicationFieldText,DataType) ";
            sql += " values (:id,:templateId,:applicationFieldId,:applicationFieldName,:applicationFieldText,:dataType) ";

            //execute 
            OracleConnection connection = new OracleConnection(_connectionString);
            OracleTransaction trans = null;
            try
            {
                connection.Open();
                trans = connection.BeginTransaction();
                OracleCommand command = connection.CreateCommand();
                command.Transaction = trans;
                command.CommandText = sql;
                AddParameter(command, "id", attribute.ID);
                AddParameter(command, "templateId", templateId);
                AddParameter(command, "applicationFieldId", attribute.ApplicationFieldID);
                AddParameter(command, "applicationFieldName", attribute.ApplicationFieldName);
                AddParameter(command, "applicationFieldText", attribute.ApplicationFieldText);
                // DataType is stored as the enum's integer value; RetriveAttributeDBList converts
                // it back only when that number is a defined member.
                AddParameter(command, "dataType", Convert.ToInt32(attribute.DataType));
                command.ExecuteNonQuery();
                trans.Commit();
            }
            catch (Exception)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                attribute.ID = null;
                // Rethrows the original exception after rollback, so the caller sees the database
                // error.
                throw;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Matches rows by ID only; if no row has that ID, the update affects zero rows and returns
        /// without an error.
        /// </summary>
        private static void UpdateAttribute(ApplicationFieldAttribute attribute)
        {
            string sql = "update t_structure_reporttemplate set ";
            sql += "applicationFieldId = :applicationFieldId, applicationFieldName = :applicationFieldName,ApplicationFieldText = :applicationFieldText,DataType = :dataType where ID = :id ";

            //execute 
            OracleConnection connection = new OracleConnection(_connectionString);
            OracleTransaction trans = null;
            try
            {
                connection.Open();
                trans = connection.BeginTransaction();
                OracleCommand command = connection.CreateCommand();
                command.Transaction = trans;
                command.CommandText = sql;
                AddParameter(command, "applicationFieldId", attribute.ApplicationFieldID);
                AddParameter(command, "applicationFieldName", attribute.ApplicationFieldName);
                AddParameter(command, "applicationFieldText", attribute.ApplicationFieldText);
                AddParameter(command, "dataType", Convert.ToInt32(attribute.DataType));
                // System.Data.OracleClient binds parameters by name, so adding :id last still
                // fills the WHERE clause.
                AddParameter(command, "id", attribute.ID);
                command.ExecuteNonQuery();
                trans.Commit();
            }
            catch (Exception)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                throw;
            }
            finally
            {
                connection.Close();
            }
        }


        /// <summary>
        /// Loads stored rows for the given attributes' IDs; an empty or null list returns an empty
        /// list before any query runs.
        /// </summary>
        public static List<ApplicationFieldAttribute> RetriveAttributeDBList(List<ApplicationFieldAttribute> attributeList)
        {
            if (attributeList == null
                || !attributeList.Any())
            {
                return new List<ApplicationFieldAttribute>();
            }

            // Builds one placeholder per attribute: three attributes give :id0,:id1,:id2, so the
            // IN list holds bind variables rather than the ID text itself.
            IEnumerable<string> ids = attributeList.Select((attribute, index) => string.Format(":id{0}", index));
            string idText = string.Join(",", ids);

            //字典查询语句
            string sql = string.Format("select * from t_structure_reporttemplate where id in ({0}) ", idText);

            List<ApplicationFieldAttribute> listDBAttribute = new List<ApplicationFieldAttribute>();

            OracleConnection oracleConnection = new OracleConnection(_connectionString);
            try
            {
                oracleConnection.Open();
                OracleCommand command = oracleConnection.CreateCommand();
                command.CommandText = sql;
                for (int index = 0; index < attributeList.Count; index++)
                {
                    // Each name pairs with its placeholder by index; a null ID is sent as NULL,
                    // which no row matches in an IN test.
                    AddParameter(command, "id" + index, attributeList[index].ID);
                }
                // With CloseConnection, closing the reader would also close the connection; here
                // the finally block closes the connection if it is still open.
                OracleDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    ApplicationFieldAttribute dbAttribute = new ApplicationFieldAttribute();
                    if (reader["ID"] != null)
                    {
                        // A NULL ID column comes back as DBNull, whose ToString gives an empty
                        // string.
                        dbAttribute.ID = reader["ID"].ToString();
                    }
                    if (reader["applicationFieldId"] != null)
                    {
                        dbAttribute.ApplicationFieldID = Convert.ToInt32(reader["applicationFieldId"]);
                    }

                    if (reader["applicationFieldName"] != null)
                    {
                        // Setting the name through the property also records the previous, empty
                        // name as the backup.
                        dbAttribute.ApplicationFieldName = reader["applicationFieldName"].ToString();
                    }
                    if (reader["ApplicationFieldText"] != null)
                    {
                        dbAttribute.ApplicationFieldText = reader["ApplicationFieldText"].ToString();
                    }
                    if (reader["DataType"] != null)
                    {
                        int value = Convert.ToInt32(reader["DataType"]);
                        // An undefined DataType number is ignored and leaves the enum's default
                        // value.
                        if (Enum.IsDefined(typeof(EnDataType), value))
                        {
                            dbAttribute.DataType = (EnDataType)value;
                        }
                    }

                    listDBAttribute.Add(dbAttribute);
                }
            }
            finally
            {
                if (oracleConnection.State == System.Data.ConnectionState.Open)
                {
                    oracleConnection.Close();
                }
            }
            // Rows come back in the order the database returns them, not the input order, and IDs
            // with no stored row are absent.
            return listDBAttribute;
        }
    }
}
