/*
 * Base class for every saved game-data manager, which also holds the static save store shared by
 * all of them. A manager calls ProtobufSave to queue a protobuf message under its type's full
 * name. EndProtobuf then writes each queued message, DES-encrypted, to a "~$" temporary file, sets
 * SaveFlag and renames the temporary files over the real ones. PBDeSerialize reads SaveFlag to
 * decide whether a leftover temporary file holds a finished save to promote or a partial one to
 * delete, then decrypts and deserializes the real file. File names are the MD5 hex of the name
 * with MainGame.edsKey appended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using UnityEngine;
using System.Security.Cryptography;

public class GameDataBase : IGameData
{
    /// <summary>
    /// Lies inside dontClearChacePath, so ClearChace removes only these files and leaves the files
    /// saved with _canClear false.
    /// </summary>
    public static string clearChacePath = Application.persistentDataPath + "/Cache/Data/";
    public static string dontClearChacePath = Application.persistentDataPath + "/Cache/";
    /// <summary>
    /// Created on the first RegisterEvent; UnRegisterEvent does nothing while no listener has been
    /// registered.
    /// </summary>
    protected EventListener eventListener;
    /// <summary>
    /// Used as the default save name, so two instances of one type would read and write the same
    /// file.
    /// </summary>
    public string fullName
    {
        get { return this.GetType().FullName; }
    }
    public virtual void Init() { }
    public virtual void Clear() { }
    public virtual void OnRegisterEvent() { }
    /// <summary>
    /// A subclass that overrides this must still call UnRegisterEvent, or its listeners stay
    /// registered.
    /// </summary>
    public virtual void OnUnRegisterEvent() { UnRegisterEvent(); }
    protected void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {

        if (eventListener == null)
        {
            eventListener = new EventListener();
            eventListener.RegisterEvent(_eventType, _args);
        }
        else
            eventListener.RegisterEvent(_eventType, _args);
    }
    protected void UnRegisterEvent()
    {
        if (eventListener != null)
            eventListener.UnRegisterAll();
    }
    public virtual void SaveData() {}
    public virtual void Tick() { }
#region 数据持久化
    static string GetPath(bool _canClear)
    {
        if (_canClear)
            return clearChacePath;
        return dontClearChacePath;
    }

    /// <summary>
    /// Static, so it is shared by every manager. A later ProtobufSave for the same name replaces
    /// the earlier one, so only the last message queued for a name is written.
    /// </summary>
    static Dictionary<string, SaveData> mDicSaveProtobuf = new Dictionary<string, SaveData>();

    /// <summary>
    /// Writes t, encrypted, to the temporary "~$" path. It returns false only when encryption or
    /// serialization throws; an exception while writing the file is not caught here.
    /// </summary>
    public static bool PBSerialize<T>(string name, T t, bool _canClear = true) //序列化
    {
        if (!System.IO.Directory.Exists(GetPath(_canClear)))
        {
            System.IO.Directory.CreateDirectory(GetPath(_canClear));
        }
        byte[] result = null;
        try
        {
            //1.2 构建一个加密算法的对象
            DESCryptoServiceProvider mDes = new DESCryptoServiceProvider();
            //设置加密的密钥 
            //必须是8位
            mDes.Key = MainGame.crypticKey;
            //初始化向量
            //必须是8位
            mDes.IV = MainGame.crypticIV;
            MemoryStream ms = new MemoryStream();
            CryptoStream mStream = new CryptoStream(ms, mDes.CreateEncryptor(), CryptoStreamMode.Write);
            ProtoBuf.Serializer.Serialize(mStream, t);
            // Flushes the final padded DES block into ms; without it the last bytes would be
            // missing from the array.
            mStream.FlushFinalBlock();
            //从内存中拿出的数据就是一个加密后的数据。，
            result = ms.ToArray();
            ms.Close();
            mStream.Close();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return false;
        }
        // Only the temporary name is written here; the real file is replaced later by Renamefile.
        string savePath = GetPath(_canClear) + "~$" + GetHashKey(name, true) + ".data";
        if (System.IO.File.Exists(savePath))
        {
            System.IO.File.Delete(savePath);
        }
        using (FileStream fs = System.IO.File.Create(savePath))
        {
            fs.Write(result, 0, result.Length);
            fs.Close();
            return true;
        }
    }

    /// <summary>
    /// Moves the temporary file over the real one, deleting the old real file first. Does nothing
    /// when no temporary file exists.
    /// </summary>
    public static void Renamefile(string name, bool _canClear)
    {
        string savePath = GetPath(_canClear) + "~$" + GetHashKey(name, true) + ".data";
        if (System.IO.File.Exists(savePath))
        {
            string newName = GetPath(_canClear) + GetHashKey(name, true) + ".data";
            if (System.IO.File.Exists(newName))
            {
                System.IO.File.Delete(newName);
            }
            FileInfo f = new FileInfo(savePath);
            f.MoveTo(newName);
        }
    }
    /// <summary>
    /// 反序列化
    /// </summary>
    public bool PBDeSerialize<T>(Action<T> _data, bool _canClear = true)//反序列化
    {
        return PBDeSerialize<T>(fullName, _data, _canClear);
    }
    /// <summary>
    /// When SaveFlag is 1, EndProtobuf has finished writing every temporary file, so a leftover one
    /// is complete and replaces the real file. When SaveFlag is 0, a leftover belongs to an
    /// interrupted save and is deleted, which keeps the previous real file.
    /// </summary>
    public static bool PBDeSerialize<T>(string name, Action<T> _data, bool _canClear = true)//反序列化
    {
        string path = GetPath(_canClear) + GetHashKey(name, true) + ".data";
        string tempPath = GetPath(_canClear) + "~$" + GetHashKey(name, true) + ".data";
        if (PlayerPrefs.GetInt("SaveFlag", 0) == 1)
        {
            if (System.IO.File.Exists(tempPath))
            {
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                FileInfo f = new FileInfo(tempPath);
                f.MoveTo(path);
            }
        }
        else
        {
            if (System.IO.File.Exists(tempPath))
            {
                System.IO.File.Delete(tempPath);
            }
        }

        // No save file, as on a first run, returns false without calling _data.
        if (!System.IO.File.Exists(path))
        { //不存在
            return false;
        }
        using (FileStream fileStream = System.IO.File.OpenRead(path))
        {
            //1.2 构建一个加密算法的对象
            DESCryptoServiceProvider mDes = new DESCryptoServiceProvider();
            //设置加密的密钥 
            //必须是8位
            mDes.Key = MainGame.crypticKey;
            //初始化向量
            //必须是8位
            mDes.IV = MainGame.crypticIV;
            CryptoStream mStream = new CryptoStream(fileStream, mDes.CreateDecryptor(), CryptoStreamMode.Read);
            // When deserializing fails, t keeps its default value, so for a reference type the
            // method returns false without calling _data.
            T t = default(T);
            try
            {
                t = ProtoBuf.Serializer.Deserialize<T>(mStream);
            }
            catch (System.Exception e)
            {
                Debug.LogError(name + "  " + e);
            }
            mStream.Close();
            fileStream.Close();
            if (t != null)
            {
                if (_data != null)
                {
                    // An exception inside the callback is only logged, and the method still
                    // returns true.
                    try
                    {
                        _data(t);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(name + "  " + e);
                    }
                }
                return true;
            }
        }
        return false;
    }
    public void ProtobufSave(ProtoBuf.IExtensible _protobuf, bool _canclear = true)
    {
        ProtobufSave(fullName, _protobuf, _canclear);
    }
    /// <summary>
    /// Only queues the message; nothing reaches disk until EndProtobuf runs.
    /// </summary>
    public static void ProtobufSave(string _name, ProtoBuf.IExtensible _protobuf, bool _canclear = true)
    {
        SaveData sd = new SaveData();
        sd.protobuf = _protobuf;
        sd.canclear = _canclear;
        mDicSaveProtobuf[_name] = sd;
    }


    /// <summary>
    /// Gives lowercase hex with two characters per byte, which is 32 characters for the 16 bytes of
    /// MD5.
    /// </summary>
    public static string GetMD5(string key)
    {
        byte[] b = new MD5CryptoServiceProvider().ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        System.Text.StringBuilder buidler = new System.Text.StringBuilder();
        for (int i = 0; i < b.Length; i++)
        {
            buidler.Append(b[i].ToString("x2"));
        }
        return buidler.ToString();
    }
    /// <summary>
    /// 构造hash 用代码之
    /// </summary>
    public static string GetHashKey(string _key, bool isNew)
    {
        if (isNew)
        {
            _key += MainGame.edsKey;
            return GetMD5(_key);
        }
        return GetMD5(_key);
    }

    /// <summary>
    /// Deletes the Data folder and everything in it; the files under Cache saved with _canClear
    /// false remain.
    /// </summary>
    public static void ClearChace()
    {
        if (!Directory.Exists(clearChacePath))
        {
            return;
        }
        Directory.Delete(clearChacePath, true);
    }
    /// <summary>
    /// Removes only the real file, not a temporary "~$" file of the same name.
    /// </summary>
    public static void RemoveChace(string _fileName, bool _clear = true)
    {
        string hashkey = GetHashKey(_fileName, true);
        string fileName = _clear ? clearChacePath + hashkey + ".data" : dontClearChacePath + hashkey + ".data";
        if (System.IO.File.Exists(fileName))
        {
            System.IO.File.Delete(fileName);
        }
    }

    #endregion

    /// <summary>
    /// Commits in two phases. SaveFlag is 0 while the temporary files are written, and a failed
    /// write returns early with the queue still full, so the next load deletes the partial files.
    /// SaveFlag becomes 1 only after every write succeeds, and the renaming follows; if the
    /// renaming stops partway, the next PBDeSerialize finishes it.
    /// </summary>
    public static void EndProtobuf()
    {
        PlayerPrefs.SetInt("SaveFlag", 0);
        Dictionary<string, SaveData>.Enumerator iter = mDicSaveProtobuf.GetEnumerator();
        while (iter.MoveNext())
        {
            if (PBSerialize(iter.Current.Key, iter.Current.Value.protobuf, iter.Current.Value.canclear) == false)
            {
                return;
            }
        }
        PlayerPrefs.SetInt("SaveFlag", 1);
        iter = mDicSaveProtobuf.GetEnumerator();
        while (iter.MoveNext())
        {
            Renamefile(iter.Current.Key, iter.Current.Value.canclear);
            // After renaming, pooled tile-map and bag messages are handed back to NFMsgDataPool so
            // they can be reused.
            if (iter.Current.Value.protobuf is NFMsg.SaveTileMap)
            {
                NFMsgDataPool.RevertSaveTileMap(iter.Current.Value.protobuf as NFMsg.SaveTileMap);
            }
            else if (iter.Current.Value.protobuf is NFMsg.BagData)
            {
                NFMsgDataPool.RevertBagData(iter.Current.Value.protobuf as NFMsg.BagData);
            }
        }

        mDicSaveProtobuf.Clear();
        // GameDataManager sets this key to 0 before a save starts, so a nonzero value here means
        // the last commit completed.
        PlayerPrefs.SetInt("lostcastle_filenumber", MainGame.fileNumber);
    }

    /// <summary>
    /// sKey must have at least 22 characters, since indexes up to 21 are read. Eight chosen ASCII
    /// characters make the 8-byte DES key and eight more make the IV; the text is encoded with
    /// Encoding.Default and the result is returned as Base64.
    /// </summary>
    public static string Encrypt(string pToEncrypt, string sKey)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        byte[] inputByteArray = System.Text.Encoding.Default.GetBytes(pToEncrypt);
        des.Key = System.Text.Encoding.ASCII.GetBytes(sKey[6].ToString() + sKey[0].ToString() + sKey[17].ToString() + sKey[10].ToString() + sKey[20].ToString() + sKey[8].ToString() + sKey[4].ToString() + sKey[12].ToString() + "");
        des.IV = System.Text.Encoding.ASCII.GetBytes(sKey[16].ToString() + sKey[10].ToString() + sKey[7].ToString() + sKey[1].ToString() + sKey[2].ToString() + sKey[18].ToString() + sKey[14].ToString() + sKey[21].ToString() + "");
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        CryptoStream mStream = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
        mStream.Write(inputByteArray, 0, inputByteArray.Length);
        mStream.FlushFinalBlock();
        byte[] result = ms.ToArray();
        return Convert.ToBase64String(result, 0, result.Length);
    }

    /// <summary>
    /// Reverses Encrypt, so the same sKey and the same Encoding.Default must be used, or decryption
    /// fails or returns different text.
    /// </summary>
    public static string Decrypt(string pToDecrypt, string sKey)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
        des.Key = System.Text.Encoding.ASCII.GetBytes(sKey[6].ToString() + sKey[0].ToString() + sKey[17].ToString() + sKey[10].ToString() + sKey[20].ToString() + sKey[8].ToString() + sKey[4].ToString() + sKey[12].ToString() + "");
        des.IV = System.Text.Encoding.ASCII.GetBytes(sKey[16].ToString() + sKey[10].ToString() + sKey[7].ToString() + sKey[1].ToString() + sKey[2].ToString() + sKey[18].ToString() + sKey[14].ToString() + sKey[21].ToString() + "");
        MemoryStream ms = new MemoryStream();
        CryptoStream mStream = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
        mStream.Write(inputByteArray, 0, inputByteArray.Length);
        mStream.FlushFinalBlock();
        return System.Text.Encoding.Default.GetString(ms.ToArray());
    }
}
