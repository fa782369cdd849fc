using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The equipment table: one UpgradeInfo per equipment, read from Assets/Data/EquipmentData.json.
/// Equipment is found or given during play, never bought, so its cost is 0.
/// </summary>
public class EquipmentData : ScriptableObject
{
    public Equipment_UpgradeInfo_Dictionary dicEquipments = new Equipment_UpgradeInfo_Dictionary();

    class Row
    {
        public string title;
        public string desc;
    }

    /// <summary>
    /// Makes the table from the data file, as the editor would have filled the asset. Without a
    /// path the file is Assets/Data/EquipmentData.json.
    /// </summary>
    public static EquipmentData Load(string path = null)
    {
        path ??= Application.dataPath + "/Data/EquipmentData.json";
        var rows = JsonSerializer.Deserialize<Dictionary<SaveData_Equipment_Key, Row>>(File.ReadAllText(path), UpgradeData.jsonOptions);

        EquipmentData data = CreateInstance<EquipmentData>();
        data.name = "EquipmentData";
        foreach (var pair in rows)
        {
            UpgradeInfo info = new UpgradeInfo();
            info.title = pair.Value.title;
            info.desc = pair.Value.desc;
            info.dicBullet = new BulletTypes_Int_Dictionary();
            data.dicEquipments.Add(pair.Key, info);
        }

        return data;
    }

    /// <summary>
    /// Throws for a key that is not in the table.
    /// </summary>
    public UpgradeInfo GetInfo(SaveData_Equipment_Key key)
    {
        return dicEquipments[key];
    }
}
