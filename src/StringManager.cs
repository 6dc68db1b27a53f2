/*
 * Loads the interface text from Json/string into a StringMapper on the first access to Instance
 * and reuses that object afterwards; nothing here reloads it.
 */
using UnityEngine;
using LitJson;

public class StringManager {

    private static StringManager instance;

    public StringMapper stringMapper;

    public static StringManager Instance {
        get {
            if (instance == null) {
                instance = new StringManager();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init() {
        TextAsset file = Resources.Load("Json/string", typeof(TextAsset)) as TextAsset;
        stringMapper = JsonMapper.ToObject<StringMapper>(file.text);
    }
}
