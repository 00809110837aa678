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
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StructReport.Tests.db"));
            OracleConnection connection = new OracleConnection(ConfigurationManager.AppSettings["ConnectionString"]);
            connection.Open();
            OracleCommand command = connection.CreateCommand();
            command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "t_structure_reporttemplate.sql"));
            command.ExecuteNonQuery();
            connection.Close();

            ApplicationFieldAttribute name = Template.Attribute("Name", 1, EnControlType.TextBox);
            name.ApplicationFieldText = "Name:";
            name.DataType = EnDataType.String;
            ApplicationFieldAttribute date = Template.Attribute("Date", 5, EnControlType.DateTimePicker);
            date.DataType = EnDataType.DateTime;
            ApplicationFieldAttribute unbound = Template.Attribute("Free", 0, EnControlType.TextBox);
            TextControlAttribute template = new TextControlAttribute {
                TextControlID = "T1", AttributeList = new List<ApplicationFieldAttribute> { name, date, unbound },
            };

            DataAccess.SaveTextControlAttribute(template);
            Guid guid;
            Assert.True(Guid.TryParse(name.ID, out guid));
            Assert.True(Guid.TryParse(date.ID, out guid));
            Assert.Null(unbound.ID);
            Func<string> readBack = () => string.Join(";", DataAccess.RetriveAttributeDBList(template.AttributeList)
                .OrderBy(o => o.ApplicationFieldID)
                .Select(o => string.Join(",", o.ID, o.ApplicationFieldID, o.ApplicationFieldName, o.ApplicationFieldText, o.DataType)));
            Assert.Equal(name.ID + ",1,Name,Name:,String;" + date.ID + ",5,Date,,DateTime", readBack());

            string id = name.ID;
            name.ApplicationFieldName = "Patient";
            DataAccess.SaveTextControlAttribute(template);
            Assert.Equal(id, name.ID);
            Assert.Equal(name.ID + ",1,Patient,Name:,String;" + date.ID + ",5,Date,,DateTime", readBack());
            Assert.Empty(DataAccess.RetriveAttributeDBList(new List<ApplicationFieldAttribute>()));
        }
    }
}
