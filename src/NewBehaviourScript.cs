/*
 * On start, opens UserLevel.xlsx under Application.dataPath, reads it into a DataSet and logs
 * every cell of the first sheet, row by row.
 */
using UnityEngine;
public class NewBehaviourScript : MonoBehaviour
{
    public NewBehaviourScript()
    {
    }
    void Start()
    {
        XLSX();
    }

    void XLSX()
    {
        System.IO.FileStream mStream = System.IO.File.Open(Application.dataPath + "/UserLevel.xlsx", System.IO.FileMode.Open, System.IO.FileAccess.Read);

        Excel.IExcelDataReader excelReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(mStream);

        System.Data.DataSet result = excelReader.AsDataSet();
        excelReader.Close();
        mStream.Close();

        // Only Tables[0] is read. With 2 rows and 3 columns, six values are logged.
        int columns = result.Tables[0].Columns.Count;
        int rows = result.Tables[0].Rows.Count;

        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                string tempStr = result.Tables[0].Rows[i][j].ToString();
                Debug.Log(tempStr);
            }
        }
    }
}
