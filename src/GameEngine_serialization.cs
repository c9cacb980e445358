/*
 * Saves and restores the grid through EncryptedPlayerPrefs under "sav_" plus the level hash. The
 * string lists each cell char row by row, each followed by "_", and ends with the elapsed seconds;
 * a 2-by-2 grid gives something like "0_A_b_0_37".
 */
using System;
using UnityEngine;

public partial class GameEngine
{
    public string serializeCurrentFieldState()
    {
        string result = string.Empty;
        for (int i=0; i < currentLevel.size; i++)
        {
            for (int j = 0; j < currentLevel.size; j++)
            {
                result += (currentFieldState[i][j] + "_");
            }
        }
		return result + getCurrentTime();
	}

    public bool deserializeCurrentFieldState(string serialization)
    {
        string[] parts = serialization.Split('_');
		// A size-n save has n*n+1 parts, and the truncated square root still equals n; for
		// example, 26 parts give 5 for n 5.
		if((short)Math.Sqrt(parts.Length) != currentLevel.size)
            return false;
        for (int i = 0; i < currentLevel.size; i++)
        {
            for (int j = 0; j < currentLevel.size; j++)
			{
                currentFieldState[i][j] = parts[i * currentLevel.size + j].ToCharArray()[0];
                if(Utils.isSupposition(getCellState(i,j)))
                	suppositionNumber++;
			
			}
        }
		// time save
		float time = float.Parse(parts[parts.Length - 1]);
		// retime
		totalElapsed = time;
        return true;
    }
	public bool loadState()
	{
		if(EncryptedPlayerPrefs.HasKey ("sav_"+currentLevel.hash)){
        string saved;
       	// Fails when the key is absent or holds EncryptedPlayerPrefs.defaultString. The rows are
       	// allocated before deserializing into them.
       	if((saved = EncryptedPlayerPrefs.GetString("sav_"+currentLevel.hash)) != EncryptedPlayerPrefs.defaultString)
		{
			currentFieldState = new char[currentLevel.size][];
            for (int i = 0; i < currentFieldState.Length;i++)
			{
				currentFieldState[i] = new char[currentLevel.size];
			}
			return deserializeCurrentFieldState(saved);
		}
		}
		return false;
	}
	public void saveState()
    {
		EncryptedPlayerPrefs.SetString("sav_" + currentLevel.hash, serializeCurrentFieldState());
    }
	
	public void deleteSave()
	{
		EncryptedPlayerPrefs.DeleteKey("sav_" + currentLevel.hash);
	}
}
