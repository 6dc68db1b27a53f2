/*
 * Holds a lane pattern as a size plus a list of object records (type name, position, rotation,
 * scale) and converts it to and from JSON text with LitJson. ToJson writes the record list to a
 * file. FromJson builds a new GameObject carrying a PatternSource filled from a TextAsset, using
 * the same keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

public class PatternSource : MonoBehaviour
{
	[HideInInspector]
	public float size;
	/// <summary>
	/// Plain serializable record so Unity saves the list with the component; scale defaults to one.
	/// </summary>
	[Serializable]
	public class ObjectInfo
	{
		public string type;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = Vector3.one;
	}

    [HideInInspector]
    public List<ObjectInfo> objectInfoList = new List<ObjectInfo>();

	public void ToJson(string fileName)
	{
		JsonData obj = new JsonData();
		obj["size"] = this.size;
		JsonData data = new JsonData();
		foreach (ObjectInfo item in objectInfoList)
		{
			JsonData i = new JsonData();
			i["type"] = item.type;
			i["px"] = item.position.x;
			i["py"] = item.position.y;
			i["pz"] = item.position.z;
			// Rotation is stored as its four quaternion components rather than Euler angles, and
			// FromJson reads them back in the same x, y, z, w order.
			i["rx"] = item.rotation.x;
			i["ry"] = item.rotation.y;
			i["rz"] = item.rotation.z;
			i["rw"] = item.rotation.w;
			i["sx"] = item.localScale.x;
			i["sy"] = item.localScale.y;
			i["sz"] = item.localScale.z;
			data.Add(i);
		}
		obj["info"] = data;

        Debug.Log("ToJson finished");

        // StreamWriter creates or overwrites the file at fileName.
        StreamWriter sw = new StreamWriter(fileName);
        sw.Write(obj.ToJson());
        sw.Close();
	}

	public static GameObject FromJson(TextAsset ta)
	{
		Debug.Log(ta.name);

		string text = ta.text;

		GameObject obj = new GameObject();
		PatternSource ps = obj.AddComponent<PatternSource>();
		JsonData d = JsonMapper.ToObject(text);
		// Numbers go through ToString and float.Parse so whole and decimal JSON values are read
		// the same way.
		ps.size = float.Parse(d["size"].ToString());
		JsonData data = d["info"];
		// Each entry needs all eleven keys that ToJson writes.
		for (int i = 0; i < data.Count; ++i)
		{
			JsonData b = data[i];
			ObjectInfo info = new ObjectInfo();
			info.type = (string)b["type"];
			info.position = new Vector3(float.Parse(b["px"].ToString()),float.Parse(b["py"].ToString()),float.Parse(b["pz"].ToString()));
			info.rotation = new Quaternion(float.Parse(b["rx"].ToString()), float.Parse(b["ry"].ToString()), float.Parse(b["rz"].ToString()), float.Parse(b["rw"].ToString()));
			info.localScale = new Vector3(float.Parse(b["sx"].ToString()), float.Parse(b["sy"].ToString()), float.Parse(b["sz"].ToString()));
			ps.objectInfoList.Add(info);
		}
		return obj;
	}



}
