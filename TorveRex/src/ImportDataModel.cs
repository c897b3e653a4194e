/*
 * Carries a file path, a DataSet and a table name string for an import. Each value sits in a
 * private field behind a plain get/set property with no validation.
 */
using System.Data;

namespace TorveRex
{
    public class ImportDataModel
    {      
        private string filePath;

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        private DataSet dsData;

        public DataSet DsData
        {
            get { return dsData; }
            set { dsData = value; }
        }

        private string checkTabelName;

        public string CheckTabelName
        {
            get { return checkTabelName; }
            set { checkTabelName = value; }
        }

    }
}
