/*
 * Stores all tickets, users and lookup tables in one XML file under App_Data. Each Read returns a
 * new DataSet, so changes persist only when passed to Write. Callers that read, change and write
 * hold Lock around all three steps.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Hosting;

namespace Tickets_New.Models
{
    // The data file: App_Data/Tickets.xml, a DataSet written as XML with its schema, started from App_Data/Seed.xml.
    public static class TicketsData
    {
        public static readonly object Lock = new object();

        private static string FilePath
        {
            get { return HostingEnvironment.MapPath("~/App_Data/Tickets.xml"); }
        }

        public static DataSet Read()
        {
            lock (Lock)
            {
                // On first use, the data file is created as a copy of the seed file.
                if (!File.Exists(FilePath))
                    File.Copy(HostingEnvironment.MapPath("~/App_Data/Seed.xml"), FilePath);
                var data = new DataSet();
                data.ReadXml(FilePath);
                return data;
            }
        }

        public static DataRow User(DataSet data, object userId)
        {
            // First throws when no user matches. userId must have the same boxed type as user_id
            // for Equals to match.
            return data.Tables["users"].Rows.Cast<DataRow>().First(r => r["user_id"].Equals(userId));
        }

        public static void Write(DataSet data)
        {
            lock (Lock)
            {
                // Writing the schema keeps column types on the next ReadXml. Without it, ints
                // would be read back as strings, and the (int) casts and Equals lookups would
                // fail.
                data.WriteXml(FilePath, XmlWriteMode.WriteSchema);
            }
        }
    }
}
