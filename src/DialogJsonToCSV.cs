/*
 * On start, converts every JSON text asset under the Resources "Dialogs" folder into a CSV file
 * named by its dialogId in persistent data storage. Each file gets a header row with dialogId and
 * backgroundOpacity, then a "dialogs" line, then two rows for each dialog entry: its keys, then
 * its values in quotes.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using System.IO;

/// <summary>
/// 일회성으로 Json 파일에서 CSV로 변환하는 코드
/// </summary>
public class DialogJsonToCSV : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        var jsonAssets = Resources.LoadAll<TextAsset>("Dialogs");

        foreach (var asset in jsonAssets)
        {
            var json = Json.decode(asset.text) as Dictionary<string, object>;
            string csv = string.Empty;

            string dialogId = json["dialogId"].ToString();
            string opacity = json["backgroundOpacity"].ToString();
            string csvHead = "dialogId," + dialogId + ",backgroundOpacity," + opacity + "\ndialogs\n";
            csv += csvHead;

            List<object> dialogsList = json["dialogs"] as List<object>;

            foreach (var dialog in dialogsList)
            {
                var dialogValues = dialog as Dictionary<string, object>;
                string dialogKeys = string.Empty;
                string dialogValue = string.Empty;

                foreach (var json2 in dialogValues)
                {
                    dialogKeys += json2.Key + ",";
                    dialogValue += "\"" + json2.Value + "\",";
                }

                // TrimEnd drops the trailing comma left by the loop; a dialog with no keys yields
                // an empty line.
                csv += dialogKeys.TrimEnd(new char[] { ',' }) + "\n";
                csv += dialogValue.TrimEnd(new char[] { ',' }) + "\n";
            }

            string csvPath = Application.persistentDataPath + "/" + dialogId + ".csv";
            Debug.Log(csvPath);
            // Written in EUC-KR encoding, replacing any existing file of the same name.
            StreamWriter sw = new StreamWriter(csvPath, false, System.Text.Encoding.GetEncoding("euc-kr"));
            sw.Write(csv);
            sw.Close();
        }
    }
}
