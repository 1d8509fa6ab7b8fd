/*
 * Keeps a fixed array of Constants.PlayerData.maxPlayerProfiles profiles and the index of the
 * selected one, and moves them to and from the Storage of the Game singleton. LoadPlayerProfiles
 * reads the index and one data string, splitting it into profiles, each profile into five fields,
 * and its list fields on commas; SavePlayerProfiles writes every slot back the same way and then
 * calls Save. FormatPlayerData and ParsePlayerData, like FormatSavedState and ParseSavedState,
 * must keep the same field order, since values are read back by position only.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player profiles, kept in the game's Storage as one string: profiles joined with '|' and
/// each profile's fields with ';' (name;money;highLevel;achievements;savedState). Achievement ids
/// are joined with ',', and the saved game is its values joined with ',' (an empty field when
/// there is none).
/// </summary>
public class PlayerProfiles
{
    /// <summary>
    /// Separates achievement ids, and the saved game's values, inside one profile field.
    /// </summary>
    private const char listDelimiter = ',';

    /// <summary>
    /// The constructor fills each slot with a default profile, and Load and Reset only replace
    /// slots, so no slot is null.
    /// </summary>
    private PlayerData[] profiles = new PlayerData[Constants.PlayerData.maxPlayerProfiles];
    /// <summary>
    /// SetSelectedProfileId doesn't range-check it; an index outside the array makes
    /// GetSelectedProfile throw.
    /// </summary>
    private int selectedProfileId = 0;

    public PlayerProfiles()
    {
        for (int i = 0; i < profiles.Length; ++i)
        {
            profiles[i] = new PlayerData();
        }
    }

    public void LoadPlayerProfiles()
    {
        Storage storage = Singleton<Game>.Instance.gameStorageData;
        selectedProfileId = storage.LoadInt(Constants.GameStorage.playerProfilesId, 0);

        string data = storage.LoadString(Constants.GameStorage.playerProfilesData, string.Empty);
        // With nothing stored, every slot keeps what it had, which is the defaults on a fresh
        // object.
        if (string.IsNullOrEmpty(data))
        {
            return;
        }
        string[] profilesData = data.Split(Constants.GameStorage.playerProfilesDelimiter);
        // Stored profiles beyond the slot count are ignored, and slots beyond the stored count
        // keep their current data, since nothing is cleared first.
        for (int i = 0; (i < profiles.Length) && (i < profilesData.Length); ++i)
        {
            profiles[i] = ParsePlayerData(profilesData[i]);
        }
    }

    public void SavePlayerProfiles()
    {
        Storage storage = Singleton<Game>.Instance.gameStorageData;
        // Every slot is written, default ones included, so the saved string always holds one entry
        // per slot.
        string[] profilesData = new string[profiles.Length];
        for (int i = 0; i < profiles.Length; ++i)
        {
            profilesData[i] = FormatPlayerData(profiles[i]);
        }
        storage.SaveInt(Constants.GameStorage.playerProfilesId, selectedProfileId);
        storage.SaveString(Constants.GameStorage.playerProfilesData, string.Join(Constants.GameStorage.playerProfilesDelimiter.ToString(), profilesData));
        // Save runs once, after both keys are set.
        storage.Save();
    }

    public PlayerData GetPlayerProfile(int id)
    {
        // id must be from 0 to one less than the slot count, or the array index throws.
        return profiles[id];
    }

    public PlayerData GetSelectedProfile()
    {
        return profiles[selectedProfileId];
    }

    public int GetSelectedProfileId()
    {
        return selectedProfileId;
    }

    public void SetSelectedProfileId(int id)
    {
        selectedProfileId = id;
    }

    public void ResetPlayerProfile(int id)
    {
        // The slot gets a new default profile; a PlayerData a caller got earlier is left
        // unchanged.
        profiles[id] = new PlayerData();
    }

    private static string FormatPlayerData(PlayerData player)
    {
        List<string> achievements = new List<string>();
        foreach (Constants.Achievements.AchievementId achievement in player.achievements)
        {
            // Achievements are stored as their int values, so ids 2 and 5 become "2,5".
            achievements.Add(((int)achievement).ToString(CultureInfo.InvariantCulture));
        }

        // A default profile gives five fields: "You", "0", "0" and two empty ones.
        string[] fields =
        {
            player.playerName,
            player.money.ToString(CultureInfo.InvariantCulture),
            player.highLevel.ToString(CultureInfo.InvariantCulture),
            string.Join(listDelimiter.ToString(), achievements.ToArray()),
            FormatSavedState(player.savedState)
        };
        return string.Join(Constants.GameStorage.playerProfilesDataDelimiter.ToString(), fields);
    }

    private static PlayerData ParsePlayerData(string data)
    {
        // Fewer than five fields makes the indexing below throw.
        string[] fields = data.Split(Constants.GameStorage.playerProfilesDataDelimiter);
        PlayerData player = new PlayerData();
        player.playerName = fields[0];
        player.money = int.Parse(fields[1], CultureInfo.InvariantCulture);
        player.highLevel = int.Parse(fields[2], CultureInfo.InvariantCulture);
        // An empty field means no achievements; splitting it would give one empty string, which
        // int.Parse rejects.
        if (fields[3].Length > 0)
        {
            foreach (string achievement in fields[3].Split(listDelimiter))
            {
                player.achievements.Add((Constants.Achievements.AchievementId)int.Parse(achievement, CultureInfo.InvariantCulture));
            }
        }
        player.savedState = ParseSavedState(fields[4]);
        return player;
    }

    // gameState, difficulty, gameMode, level, openingShot, the actors' fouls, points, selected
    // balls, selected holes and permissions, then per ball: active, x, y, z, ballForActor.
    private static string FormatSavedState(SavedState savedState)
    {
        // An absent game becomes an empty field, which ParseSavedState turns back into null.
        if (savedState == null)
        {
            return string.Empty;
        }

        List<string> values = new List<string>();
        System.Action<int> WriteInt = (value) => values.Add(value.ToString(CultureInfo.InvariantCulture));
        // The "R" round-trip format lets each float parse back to the same value.
        System.Action<float> WriteFloat = (value) => values.Add(value.ToString("R", CultureInfo.InvariantCulture));

        WriteInt(savedState.gameState);
        WriteInt(savedState.difficulty);
        WriteInt(savedState.gameMode);
        WriteInt(savedState.level);
        WriteInt(savedState.openingShot ? 1 : 0);
        WriteInt(savedState.actor1Fouls);
        WriteInt(savedState.actor2Fouls);
        WriteInt(savedState.actor1Points);
        WriteInt(savedState.actor2Points);
        WriteInt(savedState.actor1SelectedBall);
        WriteInt(savedState.actor2SelectedBall);
        WriteInt(savedState.actor1SelectedHole);
        WriteInt(savedState.actor2SelectedHole);
        WriteInt(savedState.actor1Permissions);
        WriteInt(savedState.actor2Permissions);
        // Five values per ball follow the fifteen fixed ones, so the list holds 15 + 5 × maxBalls
        // values.
        for (int i = 0; i < Constants.Ball.maxBalls; ++i)
        {
            WriteInt(savedState.ballActive[i] ? 1 : 0);
            WriteFloat(savedState.ballPosition[i].x);
            WriteFloat(savedState.ballPosition[i].y);
            WriteFloat(savedState.ballPosition[i].z);
            WriteInt(savedState.ballForActor[i]);
        }
        return string.Join(listDelimiter.ToString(), values.ToArray());
    }

    private static SavedState ParseSavedState(string data)
    {
        if (data.Length == 0)
        {
            return null;
        }

        string[] values = data.Split(listDelimiter);
        int next = 0;
        // Each read takes the next value and moves on, so the reads must follow the exact order
        // FormatSavedState writes in.
        System.Func<int> ReadInt = () => int.Parse(values[next++], CultureInfo.InvariantCulture);
        System.Func<float> ReadFloat = () => float.Parse(values[next++], CultureInfo.InvariantCulture);

        SavedState savedState = new SavedState();
        savedState.gameState = ReadInt();
        savedState.difficulty = ReadInt();
        savedState.gameMode = ReadInt();
        savedState.level = ReadInt();
        savedState.openingShot = (ReadInt() != 0);
        savedState.actor1Fouls = ReadInt();
        savedState.actor2Fouls = ReadInt();
        savedState.actor1Points = ReadInt();
        savedState.actor2Points = ReadInt();
        savedState.actor1SelectedBall = ReadInt();
        savedState.actor2SelectedBall = ReadInt();
        savedState.actor1SelectedHole = ReadInt();
        savedState.actor2SelectedHole = ReadInt();
        savedState.actor1Permissions = ReadInt();
        savedState.actor2Permissions = ReadInt();
        // The arrays are sized by Constants.Ball.maxBalls, the same count FormatSavedState writes.
        savedState.ballActive = new bool[Constants.Ball.maxBalls];
        savedState.ballPosition = new Vector3Wrapper[Constants.Ball.maxBalls];
        savedState.ballForActor = new int[Constants.Ball.maxBalls];
        for (int i = 0; i < Constants.Ball.maxBalls; ++i)
        {
            savedState.ballActive[i] = (ReadInt() != 0);
            savedState.ballPosition[i].x = ReadFloat();
            savedState.ballPosition[i].y = ReadFloat();
            savedState.ballPosition[i].z = ReadFloat();
            savedState.ballForActor[i] = ReadInt();
        }
        return savedState;
    }
}
