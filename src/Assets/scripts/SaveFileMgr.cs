using UnityEngine;

using System;
using System.IO;
using GooglePlayGames.BasicApi.SavedGame;

public class SaveFileMgr
{
    public const int OPTIONS_FILE = 0;
    public const int STATS_FILE = 1;
    public const int SAVED_GAME_FILE = 2;
    public const int CLOUD_STATS_FILE = 3;
    public const int NUM_FILES = 4;
    public readonly string[] SAVE_FILENAMES = new string[] { 
        Dfn.OPTIONS_FILE_NAME, 
        Dfn.STATS_FILE_NAME,
        Dfn.SAVED_GAME_FILE_NAME,
        Dfn.CLOUD_STATS_FILE_NAME
    };

    private MemFile[] m_memFiles = new MemFile[NUM_FILES];
    private uint[] m_crcs = new uint[NUM_FILES];
    private bool m_keepSavedGameMemFileLoaded;
    private bool m_bSavedGameExists;

    // Data obtained from loading the saved game file
    private bool m_savedGameWon;
    private bool m_savedGameDied;
    private bool m_savedGameLogged;
    private bool m_isOldLocalStatsFile;  // True when a valid local stats file has an older version number
    private int m_savedGameGroup;
    private int m_savedGameLevel;
    private int m_savedGameNumCoins;
    private int m_savedGameTime;
    private int m_savedGameMoves;
    private int m_savedGameScore;

    private static SaveFileMgr m_instance;

    // ------------------------------------------------
    // constructor
    // ------------------------------------------------
    public SaveFileMgr()
    {        
        m_keepSavedGameMemFileLoaded = false;
        m_bSavedGameExists = false;

        m_instance = this;

        for (int i = 0; i < NUM_FILES; ++i)
        {
        	m_memFiles[i]       = null;
        	m_crcs[i]           = 0;
        }
    }

    public static SaveFileMgr GetInstance()
    {
        return m_instance;
    }

    public int GetSavedGameGroup()
    {
        return m_savedGameGroup;
    }

    public int GetSavedGameLevel()
    {
        return m_savedGameLevel;
    }

    public void Shutdown()
    {
    }

    public bool FileIndexIsValid(int index)
    {
        if (index < 0 || index >= NUM_FILES)
        {
            return false;
        }
        return true;
    }

    public bool FileExists(int index)
    {
        if(!FileIndexIsValid(index))
        {
            return false;
        }        

        if (index == CLOUD_STATS_FILE)
        {
            return true;
        }
        else
        {
            return File.Exists(SAVE_FILENAMES[index]);
        }
    }

    public void ReadFile(int index)
    {
        if (!FileExists(index))
        {
            return;
        }

        byte[] data = null;
        if (index == CLOUD_STATS_FILE)
        {
            data = AGR.get().m_androidCloudStatsData;
        }
        else 
        {
            data = File.ReadAllBytes(SAVE_FILENAMES[index]);
        }

        if(data == null || data.Length < 4)
        {
            return;
        }

        int length = data.Length;
        uint crc = Util.crc32(data, 0, length - 4);
        
        m_memFiles[index] = MemFile.CreateFromByteArray(data, true);
        m_memFiles[index].seek(length - 4);
        uint crc_ = (uint)m_memFiles[index].readInt();
        if (crc != crc_)
        {
            m_memFiles[index] = null;    // refused, as if there were no file
            return;
        }            

        m_crcs[index] = crc;

        if (index == CLOUD_STATS_FILE)
        {
            UnityEngine.Debug.Log("--------------------Cloud stats read-----------------------");
        }
    }

    public bool WriteFile(int index, MemoryStream ms, BinaryWriter bw, bool saveLocally=true, bool saveToCloud=true)
    {
        if(!FileIndexIsValid(index))
        {
            return false;
        }

        // make space for the crc
        bw.Write((int)0);

        // update file
        m_memFiles[index] = MemFile.CreateFromByteArray(ms.ToArray(), true);

        return WriteFile(index, saveLocally, saveToCloud);
    }

    public bool WriteFile(int index, bool saveLocally=true, bool saveToCloud=true)
    {
        if (!FileIndexIsValid(index))
        {
            return false;
        }

        // get the data
        byte[] data = m_memFiles[index].data_;

        // write out the crc
        m_memFiles[index].seek(data.Length - 4);
        uint newCrc = Util.crc32(data, 0, data.Length - 4);
        m_memFiles[index].writeInt((int)newCrc);

        if (saveLocally && newCrc != m_crcs[index])
        {
            // store in file
            File.WriteAllBytes(SAVE_FILENAMES[index], data);
            m_crcs[index] = newCrc;
        }

#if UNITY_ANDROID
        // Save the Stats File to the Cloud if we're online and have the correct flags
        if(index == STATS_FILE && saveToCloud && AGR.get().m_okToUploadCloudStats && newCrc != m_crcs[CLOUD_STATS_FILE])
        {        
            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            builder = builder.WithUpdatedDescription("Saved stats at " + System.DateTime.Now);
            AGR.get().m_androidCloudStatsMetadataUpdate = builder.Build();
            AGR.get().m_androidCloudStatsData = data;
            AGR.get().WriteAndroidCloudStatsFile();
            m_crcs[CLOUD_STATS_FILE] = newCrc;

            UnityEngine.Debug.Log("--------------------Cloud stats written-----------------------");
        }
#endif

        return true;
    }

    public MemFile CheckLoadOptionsMemFile()
    {
        if (m_memFiles[OPTIONS_FILE] == null)
        {
            ReadFile(OPTIONS_FILE);
        }
        return m_memFiles[OPTIONS_FILE];
    }

    public MemFile CheckLoadStatsMemFile()
    {
        if (m_memFiles[STATS_FILE] == null)
        {
            ReadFile(STATS_FILE);
        }
        return m_memFiles[STATS_FILE];
    }

    public MemFile CheckLoadCloudStatsMemFile(bool forceReload)
    {
        if (forceReload || m_memFiles[CLOUD_STATS_FILE] == null)
        {
            ReadFile(CLOUD_STATS_FILE);
        }
        return m_memFiles[CLOUD_STATS_FILE];
    }

    public MemFile CheckLoadSavedGameMemFile()
    {
        if (m_memFiles[SAVED_GAME_FILE] == null)
        {
            ReadFile(SAVED_GAME_FILE);
        }
        return m_memFiles[SAVED_GAME_FILE];
    }

    public void UnloadOptionsMemFile()
    {
        m_memFiles[OPTIONS_FILE] = null;
    }

    public void UnloadSavedGameMemFile()
    {
        m_memFiles[SAVED_GAME_FILE] = null;
    }

    // ------------------------------------------------
    // The save/load mechanism is being completely rewritten for the android version
    // One of the big benefits will be that we'll be able to save the entire game when
    // the app gets its OnPause message.  Therefore we may want to keep the saved game
    // memFile loaded instead of / in addition to checking for its existence
    // ------------------------------------------------
    public void SetKeepSavedGameMemFileLoaded(bool keepMemFileLoaded)
    {
        m_keepSavedGameMemFileLoaded = keepMemFileLoaded;
        if(!m_keepSavedGameMemFileLoaded)
        {
            UnloadSavedGameMemFile();
        }
    }

    public int GetLanguageFromDataFile()
    {
        int lang = 6;
        MemFile file = CheckLoadOptionsMemFile();

        if (file == null)   // we have no game data file
        {
            return lang;     // this selects english in dialog box
        }

        file.seek(0);   // the language byte comes first
        int readLang = file.readByte();
        if(readLang < 5)
        {
            lang = readLang;
        }
        return lang;
    }

    public bool ValidOptionsFileExists()
    {
        short singleBytesVersionNumber = 0;
        MemFile file = CheckLoadOptionsMemFile();

        // Check for the file's existence and validity
        if (file == null)   
        {
            return false;
        }

        if (file.length() != 21)
        {
            return false;
        }

        file.seek(1);   
        singleBytesVersionNumber = file.readShort();
        return singleBytesVersionNumber == 10;
    }

    // ------------------------------------------------
    // Useful when we want to re-download the bonus levels if something new is on the server
    // ------------------------------------------------
    public string GetBonusLevelsModDateFromDataFile()
    {
        string date = string.Empty;
        MemFile file = null;
        file = CheckLoadStatsMemFile();

        if (file == null)
        {
            return date;
        }

        int length = 0;
        file.seek(2);
        char[] nameBuf = new char[40];
        for (int i = 0; i < nameBuf.Length; i++)
        {
            nameBuf[i] = System.Convert.ToChar(file.readShort());
            if(nameBuf[i] != 0)
            {
                ++length;
            }
        }
        date = new string(nameBuf, 0, length);
        
        return date;
    }

    public bool IsOldLocalStatsFile()
    {
        return m_isOldLocalStatsFile;
    }

    public bool ValidStatsFileExists(bool isCloudStatsFile)
    {
        short singleBytesVersionNumber = 0;
        MemFile file = null;

        // Check for the file's existence and validity
        file = isCloudStatsFile ? CheckLoadCloudStatsMemFile(true) : CheckLoadStatsMemFile();

        if(file == null)
        {
            return false;
        }

        if(file.length() < 1955)
        {
            return false;
        }

        file.seek(0);
        singleBytesVersionNumber = file.readShort();

        if(isCloudStatsFile)
        {
            return singleBytesVersionNumber == 10;
        }
        else
        {
            m_isOldLocalStatsFile = singleBytesVersionNumber == 1;
            return (m_isOldLocalStatsFile || singleBytesVersionNumber == 10);        
        }
    }

    public bool CloudStatsFileIsDifferentThanLocalStatsFile()
    {
        return m_crcs[STATS_FILE] != m_crcs[CLOUD_STATS_FILE];
    }


    private void SetSavedGameDataFromScoreManager(JScoreManager scoreMgr)
    {
        m_savedGameGroup = scoreMgr.Group();
        m_savedGameLevel = scoreMgr.Level();
        m_savedGameNumCoins = scoreMgr.GetNumCoins();
        m_savedGameTime = scoreMgr.Time();
        m_savedGameMoves = scoreMgr.GetNumMoves();
        m_savedGameScore = scoreMgr.Score();
        m_savedGameWon = scoreMgr.Won();
        m_savedGameDied = scoreMgr.Died();
        m_savedGameLogged = scoreMgr.Logged();
    }

    private void CheckLogGame()
    {
        if (m_bSavedGameExists && !m_savedGameLogged)
        {
            Util.LogGame(AGR.get().m_googleAnalytics, m_savedGameGroup, m_savedGameLevel, m_savedGameWon, m_savedGameDied, m_savedGameNumCoins, m_savedGameTime, m_savedGameMoves, m_savedGameScore);
            m_savedGameLogged = true;
        }
    }

    // ------------------------------------------------
    // You must still call CheckLoadSavedGameMemFile after this returns true to actually
    // obtain the saved game file. This method is a lightweight way to check whether
    // the game actually has a valid saved game file.
    // set "checkFile" to true to verify the saved file size, screen type and group number
    // ------------------------------------------------
    public bool ValidSavedGameFileExists(bool checkFile = false)
    {
        // The game controller calls this method repeatedly, so 
        // we don't update it repeatedly.
        if(checkFile)
        {
            byte screenTypeByte = 0;
            short singleBytesVersionNumber = 0;
            m_bSavedGameExists = false;
            MemFile file = CheckLoadSavedGameMemFile();

            // Check for the file's existence and validity
            if (file == null)
            {
                return false;
            }

            // Try to detect a corrupted saved game file
            if (file.length() <= 4)
            {
                return false;
            }

            // Check the version number and screen type
            file.seek(0);
            singleBytesVersionNumber = file.readShort();
            if (singleBytesVersionNumber != 10)
            {
                return false;
            }

            screenTypeByte = (byte)file.readByte();
            if (screenTypeByte != AGR.get().m_eScreenType)
            {
                return false;
            }

            // The screen type is good, now load the score manager from the file
            JScoreManager loadTemp = new JScoreManager(null, null);   // NOTE: we only use this to read a few saved game statistics. 
            loadTemp.Load(file);
            SetSavedGameDataFromScoreManager(loadTemp);

            // Only keep the memory "model" file loaded if requested; we're typically only interested in
            // checking for the file's existence
            if(!m_keepSavedGameMemFileLoaded)
            {
                UnloadSavedGameMemFile();
            }

            // Treat a group number out of range as a load error - the file is corrupted or the 
            // bonus level group doesn't exist on the device
            m_bSavedGameExists = m_savedGameGroup >= 1 && m_savedGameGroup <= AGR.get().m_pLevelsFileReader.GetNumGroups(true);
            return m_bSavedGameExists;
        }
        // Else just return the stored bool indicating whether the saved game exists.
        else
        {
            return m_bSavedGameExists;
        }
    }

    // ------------------------------------------------
    // saves the options to disk
    // ------------------------------------------------
    public bool SaveOptions()
    {
        return SaveOptions(AGR.get().m_language);
    }

    // ------------------------------------------------
    // saves the options to disk
    // ------------------------------------------------
    public bool SaveOptions(int language)
    {
        if(m_memFiles[OPTIONS_FILE] == null)
        {
            if(AGR.get().m_pTipManager == null)
            {
                ReadFile(OPTIONS_FILE);
            }
            if(m_memFiles[OPTIONS_FILE] == null)
            {
                m_memFiles[OPTIONS_FILE] = MemFile.CreateEmpty(21);
            }
        }

        MemFile file = m_memFiles[OPTIONS_FILE];
        file.seek(0);
        
        file.writeByte((byte)language); 
        file.writeShort(10);

        if(AGR.get().m_pSoundManager != null)
        {
            AGR.get().m_pSoundManager.Save(file);
        }
        if(AGR.get().m_pTipManager != null)
        {
            AGR.get().m_pTipManager.SaveOptions(file);
        }
        if(AGR.get().m_pGameData != null)
        {
            AGR.get().m_pGameData.SaveOptions(file);
        }

        bool success = WriteFile(OPTIONS_FILE, true, true);

        return success;
    }

    // ------------------------------------------------
    // saves the stats to disk and/or the cloud
    // ------------------------------------------------
    public bool SaveStats(bool saveLocally = true, bool saveToCloud = true)	
    {
        if (!saveLocally)
        {
            if (!saveToCloud || !AGR.get().m_okToUploadCloudStats)
            {
                return true;
            }
        }

    	m_memFiles[STATS_FILE] = null;

        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        bw.Write((short)10);
        char[] cupNameBuf = new char[40];
        Util.StrCpy(cupNameBuf, AGR.get().m_bonusLevelsModDate);

        for(var i = 0; i < cupNameBuf.Length; i++)
        {
            bw.Write((short)cupNameBuf[i]);
        }

        // store the scores
        if(AGR.get().m_pGameData != null)
        {
            AGR.get().m_pGameData.Save(bw);
        }
        if(!WriteFile(STATS_FILE, ms, bw, saveLocally, saveToCloud))
        {
            return false;
        }
    	return true;
    }	

    public bool SaveOptionsAndStats()
    {
        return SaveOptions() && SaveStats();
    }

    // ------------------------------------------------
    // saves to disk the game that is currently being played
    // ------------------------------------------------
    public bool SaveGame()
    {
        // Log the most recently saved game before overwriting
        CheckLogGame();

        // This instance is no longer valid
        m_bSavedGameExists = false;
        m_memFiles[SAVED_GAME_FILE] = null;

        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
    
        bw.Write((short)10);
        bw.Write((byte)AGR.get().m_eScreenType);

        // update the score manager
        AGR.get().m_pScoreManager.SetWon(AGR.get().m_pObjectManager.GotLastCoin());
        AGR.get().m_pScoreManager.SetDied(AGR.get().m_pObjectManager.WillBeDead());
        SetSavedGameDataFromScoreManager(AGR.get().m_pScoreManager);

        // store the scores
        AGR.get().m_pScoreManager.Save(bw);
        AGR.get().m_pTimer.Save(bw);
        AGR.get().m_pTipManager.SaveState(bw);

        // store arena state
        AGR.get().m_pObjectManager.Save(bw);

        // store state
        if (!WriteFile(SAVED_GAME_FILE, ms, bw, true, true))
        {
            return false;
        }

        // Only keep the memory"model" file if requested; we're typically only interested in
        // checking for the file's existence
        if(!m_keepSavedGameMemFileLoaded)
        {
            UnloadSavedGameMemFile();
        }

        m_bSavedGameExists = true;
        return true;
    }    

    // ------------------------------------------------
    // erases the saved game on disk
    // ------------------------------------------------
    public bool EraseSavedGame()
    {
        // Log the saved game being erased
        CheckLogGame();

        // This instance is no longer valid
        m_bSavedGameExists = false;
        m_memFiles[SAVED_GAME_FILE] = MemFile.CreateEmpty(4);

        bool success = WriteFile(SAVED_GAME_FILE, true, true);

        // Only keep the memory"model" file if requested; we're typically only interested in
        // checking for the file's existence
        if (!m_keepSavedGameMemFileLoaded)
        {
            UnloadSavedGameMemFile();
        }

        return success;
    }
}
