/*
 * Stores player progress as one JSON file under persistentDataPath. The lazy Ins creates the
 * controller on first use, and the constructor loads that file or falls back to defaults. Save
 * writes the whole PlayerSaveData back.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Sunflower
{
    [System.Serializable]
    public class PlayerSaveData
    {
        public bool instructionShowed = false;
        
        public List<HistoryItemData> historyItemDatas = new List<HistoryItemData>();
    }

    [System.Serializable]
    public class HistoryItemData : System.IComparable<HistoryItemData>
    {
        public long timestamp;
        public int score;
        public int beyond;

        public HistoryItemData(long timestamp, int score, int beyond)
        {
            this.timestamp = timestamp;
            this.score = score;
            this.beyond = beyond;
        }

        public int CompareTo(HistoryItemData other)
        {
            // Orders records by ascending score. A score of 50 against 80 gives -30, so a sort
            // puts the lower score first.
            return score - other.score;
        }
    }

    public class SaveController
    {
        private static PlayerSaveData _saveData;

        public PlayerSaveData SaveData => _saveData;

        public SaveController()
        {
            var path = Application.persistentDataPath + "/pd.bin";
            // When the file is missing, play starts from defaults: instructionShowed is false and
            // the history is empty.
            if (File.Exists(path))
            {
                var json = File.ReadAllText(path);
                _saveData = JsonUtility.FromJson<PlayerSaveData>(json);    
            }
            else
            {
                _saveData = new PlayerSaveData();
            }
        }

        private static SaveController _ins;

        public static SaveController Ins
        {
            get
            {
                if (_ins == null)
                {
                    _ins = new SaveController();
                }

                return _ins;
            }
        }

        public void Save()
        {
            var path = Application.persistentDataPath + "/pd.bin";
            var json = JsonUtility.ToJson(_saveData);
            // Replaces the whole file with the current data each time.
            File.WriteAllText(path, json);
        }
    }
}
