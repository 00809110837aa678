/*
 * Checks that DataAccess.SaveTextControlAttribute stores a template's attributes in the
 * t_structure_reporttemplate table and that RetriveAttributeDBList reads them back. A first save
 * inserts rows and gives each stored attribute a GUID ID, and a later save with that ID updates
 * the same row. A failed save throws.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using Xunit;

namespace StructReport.Tests
{
    public class DataAccessTests
    {
        [Fact]
        public void SaveTextControlAttribute_InsertsThenUpdates_AndTheRowsReadBack()
        {
            // Removes any StructReport.Tests.db left in the output folder before the table script
            // runs.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StructReport.Tests.db"));
            // Runs one statement on its own connection, opened from the ConnectionString app
            // setting and closed after the statement; the table renames below use it too.
            Action<string> execute = sql =>
            {
                OracleConnection connection = new OracleConnection(ConfigurationManager.AppSettings["ConnectionString"]);
                connection.Open();
                OracleCommand command = connection.CreateCommand();
                command.CommandText = sql;
                command.ExecuteNonQuery();
                connection.Close();
            };
            execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "t_structure_reporttemplate.sql")));

            ApplicationFieldAttribute name = Template.Attribute("Name", 1, EnControlType.TextBox);
            name.ApplicationFieldText = "Name:";
            name.DataType = EnDataType.String;
            ApplicationFieldAttribute date = Template.Attribute("Date", 5, EnControlType.DateTimePicker);
            date.DataType = EnDataType.DateTime;
            // Field ID 0: the assertions expect this attribute to get no ID and no row.
            ApplicationFieldAttribute unbound = Template.Attribute("Free", 0, EnControlType.TextBox);
            TextControlAttribute template = new TextControlAttribute {
                TextControlID = "T1", AttributeList = new List<ApplicationFieldAttribute> { name, date, unbound },
            };

            DataAccess.SaveTextControlAttribute(template);
            Guid guid;
            Assert.True(Guid.TryParse(name.ID, out guid));
            Assert.True(Guid.TryParse(date.ID, out guid));
            Assert.Null(unbound.ID);
            // One entry per stored attribute, ordered by field ID, as ID,fieldID,name,text,type
            // joined by semicolons; Date has no text, hence the ",," in the expected string.
            Func<string> readBack = () => string.Join(";", DataAccess.RetriveAttributeDBList(template.AttributeList)
                .OrderBy(o => o.ApplicationFieldID)
                .Select(o => string.Join(",", o.ID, o.ApplicationFieldID, o.ApplicationFieldName, o.ApplicationFieldText, o.DataType)));
            Assert.Equal(name.ID + ",1,Name,Name:,String;" + date.ID + ",5,Date,,DateTime", readBack());

            string id = name.ID;
            name.ApplicationFieldName = "Patient";
            DataAccess.SaveTextControlAttribute(template);
            // Same GUID: the second save updates the existing row rather than adding one.
            Assert.Equal(id, name.ID);
            Assert.Equal(name.ID + ",1,Patient,Name:,String;" + date.ID + ",5,Date,,DateTime", readBack());
            Assert.Empty(DataAccess.RetriveAttributeDBList(new List<ApplicationFieldAttribute>()));

            // A failed update or insert throws; the new attribute keeps no ID, so a later save inserts it.
            ApplicationFieldAttribute age = Template.Attribute("Age", 2, EnControlType.TextBox);
            // With the table renamed, both the update of name and the insert of age fail.
            execute("alter table t_structure_reporttemplate rename to t_away");
            name.ApplicationFieldName = "Lost";
            Assert.ThrowsAny<Exception>(() => DataAccess.SaveTextControlAttribute(template));
            // Only age is left in the list, so the second throw comes from an insert.
            template.AttributeList = new List<ApplicationFieldAttribute> { age };
            Assert.ThrowsAny<Exception>(() => DataAccess.SaveTextControlAttribute(template));
            Assert.Null(age.ID);
            execute("alter table t_away rename to t_structure_reporttemplate");
            DataAccess.SaveTextControlAttribute(template);
            // RetriveAttributeDBList is given just age, so exactly one row is expected.
            Assert.Equal("Age", DataAccess.RetriveAttributeDBList(template.AttributeList).Single().ApplicationFieldName);
        }
    }
}
