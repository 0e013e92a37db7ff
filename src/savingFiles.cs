using System.IO;
using UnityEngine;

[System.Serializable]
public class playerData {
    public int coinsCollected;
    public int remembercoins;
    public int lastLevel = 1;

    public playerData() {
    }

    public playerData(bikeForwardV2 data) {
        //Sets every information to save that we need to. 
        lastLevel = data.lastLevel;
        coinsCollected = data.totalCoins;
    }
}

public static class saveSystem {

    //Save - done after every level.  Serializes file and then puts it into an easy to read form.
    public static void SaveInformation(bikeForwardV2 ourData) {
        string path = Application.persistentDataPath + "/bicycle.game";

        playerData playerInfo = new playerData(ourData);

        File.WriteAllText(path, JsonUtility.ToJson(playerInfo));
    }

    //Load the save
    public static playerData LoadInformation() {
        //Load from the saved location    Or make a new one
        string path = Application.persistentDataPath + "/bicycle.game";

        if (File.Exists(path)) {
            playerData loadedPlayerInfo = new playerData();
            try {
                // The defaults from the empty constructor stay for any field the file lacks.
                JsonUtility.FromJsonOverwrite(File.ReadAllText(path), loadedPlayerInfo);
            }
            catch (System.ArgumentException) {
                // Bad JSON counts as no save, so the caller keeps its own values.
                return null;
            }

            return loadedPlayerInfo;
        }
        else {
            return null;
        }
    }

    //Can be used for testing
    public static void DeleteInformation() {
        string path = Application.persistentDataPath + "/bicycle.game";

        if (File.Exists(path)) {
            File.Delete(path); 

            Debug.Log("file deleted");
        }
    }
}
