/*
 * Packs every .data file under the persistent game-data folder into one length-prefixed byte
 * buffer for upload, together with an encrypted key block and the save key. It can also unpack
 * such a buffer back into that folder. Unpacking parses the whole buffer first, rejects entry
 * paths that resolve outside the folder, and replaces the folder only when parsing succeeds. The
 * remaining methods wrap AssetLoader's game-data upload and download with network checks, a
 * loading window and notices. They also handle an upload time gap kept in PlayerPrefs and the
 * upload of a log file.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System;
using CdKeyGen;

public class UploadData {

	public static byte[] PackageData()
	{
		if(!Directory.Exists(GameDataBase.dontClearChacePath)){
			return null;
		}

		string[] paths = Directory.GetFiles(GameDataBase.dontClearChacePath,"*.data",SearchOption.AllDirectories);
		if(paths.Length == 0){
			return null;
		}

		Dictionary<string,FileStream> files = new Dictionary<string, FileStream>();
		long len = 0;
		for (int i = 0,max = paths.Length; i < max; i++)
		{
			// The entry name is the path after the folder prefix; the same name keys the
			// dictionary and is written into the package.
			string path = paths[i].Substring(GameDataBase.dontClearChacePath.Length, paths[i].Length - GameDataBase.dontClearChacePath.Length);
			byte[] name = System.Text.Encoding.ASCII.GetBytes(path);
			len += 8; // 记录　文件长度和文件夹长度的长度
			len += name.Length;  //记录文件名的长度
			// Streams stay open until their content is copied into the buffer below.
			FileStream stearm = File.OpenRead(paths[i]);
			len += stearm.Length;   //记录文件内容的长度
			files[path] = stearm;
		}

		byte[] nameKey = Encoding.ASCII.GetBytes("SaveKey");
		byte[] saveBtyes = System.Text.Encoding.ASCII.GetBytes(MainGame.saveKey);
		// The save key is written as a record shaped like a file entry whose path is "SaveKey", so
		// UnpackageData can tell it apart by name.
		int saveLen = 4 + 4 + nameKey.Length + saveBtyes.Length;	   //保存存档数据的长度
      
        
		// The first block is edsKey encrypted with a key read from the UPLOAD_CRS_KEY environment
		// variable, or with a fixed default when that variable is unset.
		string crsJson = GameDataBase.Encrypt(MainGame.edsKey, Environment.GetEnvironmentVariable("UPLOAD_CRS_KEY") ?? "local-crs-key-for-uploads");
		byte[] crsBytes = Encoding.ASCII.GetBytes(crsJson);
		byte[] crsLenB = BitConverter.GetBytes(crsBytes.Length);
		int crs_len = crsBytes.Length + crsLenB.Length;    //crs数据的加密数据


		// Exact size: each file takes 8 + path + content bytes, the crs block 4 + its bytes, and
		// the save record 8 + name + key bytes. Example: one 100-byte file named by 7 chars, a
		// 24-char crs and a 10-char key give 115 + 28 + 25 = 168.
		byte[] bytes = new byte[len + crs_len + saveLen];
		int pos = 0;

		for (int i = 0; i < crsLenB.Length; i++)
		{
			bytes[pos + i] = crsLenB[i];
		}
		pos += crsLenB.Length;
		for (int i = 0; i < crsBytes.Length; i++)
		{
			bytes[pos + i] = crsBytes[i];
		}
		pos += crsBytes.Length;

		//序列化 文件
		foreach (var item in files)
		{
			FileStream steam = item.Value;
			byte[] path = System.Text.Encoding.ASCII.GetBytes(item.Key);
			// The first int counts path plus content, and the reader takes the content length as
			// that value minus pathLen.
			byte[] lenB = System.BitConverter.GetBytes((int)steam.Length + path.Length);
			byte[] pathLen = System.BitConverter.GetBytes(path.Length);
			for (int i = 0; i < lenB.Length; i++)
			{
				bytes[pos + i] = lenB[i];
			}
			pos += lenB.Length;

			for (int i = 0;i < pathLen.Length;i++)
			{
				bytes[pos + i] = pathLen[i];
			}
			pos += pathLen.Length;

			for (int i = 0; i < path.Length; i++)
			{
				bytes[pos + i] = path[i];
			}
			pos += path.Length;

			// The content is read straight into the buffer after the path, and pos moves by the
			// stream's full length.
			steam.Read(bytes, pos, (int)steam.Length);
			pos += (int)steam.Length;
			steam.Close();
		}
		// As with files, the first int is name bytes plus payload bytes, so the reader's len −
		// pathLen rule yields the key length.
		byte[] saveLenB = System.BitConverter.GetBytes(nameKey.Length + saveBtyes.Length);
		for (int i = 0; i < saveLenB.Length; i++)
		{
			bytes[pos + i] = saveLenB[i];
		}
		pos += saveLenB.Length;

		byte[] saveNameLen = System.BitConverter.GetBytes(nameKey.Length);
		for(int i = 0;i < saveNameLen.Length;i++){
			bytes[pos + i] = saveNameLen[i];
		}
		pos += saveNameLen.Length;

		for (int i = 0; i < nameKey.Length; i++)
		{
			bytes[pos + i] = nameKey[i];
		}
		pos += nameKey.Length;

		for (int i = 0; i < saveBtyes.Length; i++)
		{
			bytes[pos + i] = saveBtyes[i];
		}
		pos += saveBtyes.Length;
		return bytes;
	}

	public static void PackageFile(byte[] bytes)
	{
		// Writes a packed buffer to test.d inside the game-data folder, replacing any existing
		// file of that name.
		FileStream stearm = new FileStream(GameDataBase.dontClearChacePath + "/test.d", FileMode.Create);
		stearm.Write(bytes, 0, bytes.Length);
		stearm.Close();
	}

	public static byte[] UnpackageFile(string _path){
        // Returns the whole file as bytes, or null when the path does not exist.
        if(File.Exists(_path)){
            FileStream stearm = File.OpenRead(_path);
            byte[] bytes = new byte[stearm.Length];
            stearm.Read(bytes, 0, bytes.Length);
            stearm.Close();
            return bytes;
        }
        return null;
    }

	public static byte[] FindUnpackageFile(string path){
		// Reads only the first .dat file that Directory.GetFiles returns from the folder's top
		// level; if there is none, it returns null.
		string[] paths = Directory.GetFiles(path, "*.dat", SearchOption.TopDirectoryOnly);
		if(paths.Length == 0){
			return null;
		}

		if (File.Exists(paths[0]))
		{
			FileStream stearm = File.OpenRead(paths[0]);
			byte[] bytes = new byte[stearm.Length];
			stearm.Read(bytes, 0, bytes.Length);
			stearm.Close();
			return bytes;
		}
		return null;
	}

	public static void UnpackageData(byte[] bytes){
		Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
		bool isSuccess = true;

		try
		{
			int pos = 0;
			
			// The crs block is stepped over by its 4-byte length prefix before the entry records
			// begin.
			int clen = BitConverter.ToInt32(bytes, pos);
			pos += 4;

			string crsChace = System.Text.Encoding.ASCII.GetString(bytes, pos, clen);
			pos += clen;

			// These are cleared before parsing, so they stay cleared even when the parse below
			// fails.
			MainGame.saveKey = "";
			MainGame.fileNumber = 0;
			PlayerPrefs.SetInt("lostcastle_filenumber", 0);
			// Each pass reads one record: total len, path length, path, then len − pathLen payload
			// bytes. The loop ends once pos reaches the buffer end.
			while (bytes.Length > pos)
			{
				int len = BitConverter.ToInt32(bytes, pos);
				pos += 4;

				int pathLen = BitConverter.ToInt32(bytes, pos);
				pos += 4;
				string path = System.Text.Encoding.ASCII.GetString(bytes, pos, pathLen);
				pos += pathLen;

				if (path == "SaveKey")
				{
					// A record named SaveKey is not stored as a file; its payload is read and pos
					// moves past it.
					int savelen = len - pathLen;
					if (savelen > 0)
					{
						string data = System.Text.Encoding.ASCII.GetString(bytes, pos, savelen);
						pos += savelen;
					}
				}
				else
				{
					int fileLen = len - pathLen;
					byte[] file = new byte[fileLen];
					// ConstrainedCopy throws when the record runs past the buffer end; the catch
					// turns that into a failed unpack that leaves the folder untouched.
					System.Array.ConstrainedCopy(bytes, pos, file, 0, fileLen);
					// Backslashes become forward slashes before both the containment check and the
					// write below.
					path = path.Replace("\\", "/");
					// Rejects paths such as "../x.data" that resolve outside the folder; the throw
					// aborts the whole unpack, not only this entry.
					if (!IsInsideFolder(GameDataBase.dontClearChacePath, path))
					{
						throw new InvalidDataException("Invalid entry path: " + path);
					}
					// If a path repeats, the last record's bytes win.
					files[path] = file;
					pos += fileLen;
				}
			}
		}
		catch (Exception e)
		{
			isSuccess = false;
			Debug.LogError(e);
		}

		// Reached only when every record parsed. The old folder is then deleted in full and
		// rebuilt from the parsed entries, so files missing from the package are gone.
		if (isSuccess)
		{
			//游戏数据文件
			DirectoryInfo info = new DirectoryInfo(GameDataBase.dontClearChacePath);
			if (Directory.Exists(info.FullName))
			{
				Directory.Delete(info.FullName, true);
			}
			if (!Directory.Exists(GameDataBase.clearChacePath))
			{
				Directory.CreateDirectory(GameDataBase.clearChacePath);
			}
			if (!Directory.Exists(GameDataBase.dontClearChacePath))
			{
				Directory.CreateDirectory(GameDataBase.dontClearChacePath);
			}

            foreach (var item in files)
			{
				// Creates each entry's parent folders before writing it.
				Directory.CreateDirectory(Path.GetDirectoryName(GameDataBase.dontClearChacePath + "/" + item.Key));
				FileStream stearm = new FileStream(GameDataBase.dontClearChacePath + "/" + item.Key, FileMode.Create);
				stearm.Write(item.Value, 0, item.Value.Length);
				stearm.Close();
			}
		}
	}

	private static bool IsInsideFolder(string _folder, string _relative)
	{
		// Both paths are made absolute, and the root gets a trailing separator so that a sibling
		// such as "data2" does not pass as inside "data". full must be longer than root, so the
		// folder itself is rejected.
		string root = Path.GetFullPath(_folder + "/");
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
		{
			root += Path.DirectorySeparatorChar;
		}
		string full = Path.GetFullPath(_folder + "/" + _relative);
		return full.StartsWith(root, StringComparison.Ordinal) && full.Length > root.Length;
	}

	public static long LastUploadTime()
	{
		// Returns 0 when nothing is stored; long.Parse throws on a stored value that is not a
		// number.
		string temp = PlayerPrefs.GetString("LastUploadTime", "");
		if (!string.IsNullOrEmpty(temp))
		{
			return long.Parse(temp);
		}
		return 0;
	}

	public static void SetUpLoadTime(long _time)
	{
		PlayerPrefs.SetString("LastUploadTime", _time.ToString());
	}

	public static bool CanUpload()
	{
		// Upload is allowed once 600 units of Ticks / TENMILLION have passed since the stored
		// time, so a stored 0 allows the first upload.
		long curTime = (DateTime.Now.Ticks / NumberConst.TENMILLION);
		long lastUploadTime = LastUploadTime();
		if ((curTime - lastUploadTime) >= 600)
		{
			return true;
		}
		return false;
	}

	public static void TryUploadGameData()
	{
		// No network shows notice 31, mobile data asks for confirmation with window 88 first, and
		// a local network uploads at once.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameNotice.ShowNotcie(31);
			return;
		}
		else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			GameNotice.ShowConfrimWindow(88, (o) => {
				UploadGameData();
			});
			return;
		}
		else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			UploadGameData();
		}
	}

    private static void UploadGameData()
    {
        // The loading window stays open until AssetLoader's callback; results other than Success
        // and Failed close it with no notice.
        UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
		AssetLoader.Instance.UploadingGamedata((e) => {
			UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
			if (e == AssetLoader.EResult.Success)
			{
				GameNotice.ShowNotcie(89);
			}
			else if (e == AssetLoader.EResult.Failed)
			{
				GameNotice.ShowNotcie(91);
			}
		});
    }

	public static void TryDownGameData()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameNotice.ShowNotcie(31);
			return;
		}
        else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork){
			GameNotice.ShowConfrimWindow(88, (o) => {
				DownGameData();
			});
            return;
        }
		else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			DownGameData();
		}
	}

	private static void DownGameData()
	{
		UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
		// Failed and VerifyFaile offer a retry that calls this method again. Frequently shows
		// notice 96 when p is 0, or else notice 144 with p formatted as a time.
		AssetLoader.Instance.DownLoadingGamedata((e,p) => {
			UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
			if (e == AssetLoader.EResult.Success)
			{
				// The data in play is not saved over the files that came down: a restart loads them.
				GameDataManager.canSave = false;
				GameNotice.ShowNotcie(90);
			}
			else if (e == AssetLoader.EResult.Failed)
			{
				GameNotice.ShowConfrimWindow(87, (obj) => {
					DownGameData();
				});
			}
			else if (e == AssetLoader.EResult.VerifyFaile)
			{
				GameNotice.ShowConfrimWindow(86, (obj) => {
					DownGameData();
				});
			}
            else if(e == AssetLoader.EResult.Frequently){
				if(p == 0){
					GameNotice.ShowNotcie(96);
				}else{
					GameNotice.ShowNotcie(144,GameUtils.GetFormatTime(p));
				}
            }
		});
	}

    public static byte[] LogFile(){
        // Returns the whole log file as bytes, or null when it does not exist.
        string path = Application.persistentDataPath + "/Log/log.txt";
        if(File.Exists(path)){
            FileStream stearm = File.OpenRead(path);
            byte[] bytes = new byte[stearm.Length];
            stearm.Read(bytes, 0, bytes.Length);
            stearm.Close();
            return bytes;
        }
        return null;
    }

    public static void UploadLog(){
        var bytes = UploadData.LogFile();
        if(bytes != null){
            AssetLoader.Instance.UploadingLog(bytes, (e) => {
                if(e == AssetLoader.EResult.Success){
                    // The log is deleted only after a successful upload, so a failed upload keeps
                    // it for the next call.
                    File.Delete(Application.persistentDataPath + "/Log/log.txt");
                }
            });
        }
    }
}
