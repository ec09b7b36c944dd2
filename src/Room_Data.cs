/*
 * Stores and restores the room's per-spot data strings, either in a binary file in persistent
 * storage or in PlayerPrefs. Both loaders return an array in the order the strings were saved.
 */
using UnityEngine;
using System.IO;

public class Room_Data {
	
	public static void SaveRoomState(string[] spotsData){
		
		RoomData t_data = new RoomData (spotsData);
		
		// Layout: an Int32 count, then per entry a presence flag followed by the string only when
		// present, so null entries survive a reload.
		using (FileStream t_file = File.Create (Application.persistentDataPath + "/room1.dat"))
		using (BinaryWriter t_writer = new BinaryWriter (t_file)) {
			
			t_writer.Write (t_data.roomData.Length);
			
			for (int i = 0; i < t_data.roomData.Length; i++) {
				
				t_writer.Write (t_data.roomData [i] != null);
				
				if (t_data.roomData [i] != null) {
					t_writer.Write (t_data.roomData [i]);
				}
				
			}
			
		}
		
	}

	public static void SaveRoomStatePrefs(string[] spotsData){

		PlayerPrefs.SetInt ("roomSpotsLength", spotsData.Length);

		for (int i = 0; i < spotsData.Length; i++) {
			PlayerPrefs.SetString ("room" + i, spotsData [i]);
		}

	}

	public static string[] LoadRoomStatePrefs(){
		
		// With no saved key the count is 0 and an empty array is returned.
		int t_length = PlayerPrefs.GetInt ("roomSpotsLength");

		string[] t_data = new string[t_length];

		for (int i = 0; i < t_length; i++) {
			t_data [i] = PlayerPrefs.GetString ("room" + i);
		}

		return t_data;

	}
	
	public static string[] LoadRoomState(){
		
		// Without a file the caller gets an empty array, never null.
		if (File.Exists (Application.persistentDataPath + "/room1.dat")) {
			
			using (FileStream t_file = File.Open (Application.persistentDataPath + "/room1.dat", FileMode.Open))
			using (BinaryReader t_reader = new BinaryReader (t_file)) {
				
				int t_length = t_reader.ReadInt32 ();
				
				string[] t_data = new string[t_length];
				
				for (int i = 0; i < t_length; i++) {
					t_data [i] = t_reader.ReadBoolean () ? t_reader.ReadString () : null;
				}
				
				return t_data;
				
			}
			
		} else {
			return new string[0];
		}

	}

}


[System.Serializable]
public class RoomData {
	
	public string[] roomData;
	
	
	/// <summary>
	/// Copies each entry into a new array of the same length.
	/// </summary>
	public RoomData(string[] spotsData){
		
		roomData = new string[spotsData.Length];
		
		for (int i = 0; i < spotsData.Length; i++) {
			
			roomData [i] = spotsData [i];
			
		}

	}
	
}
