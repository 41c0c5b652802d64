/*
 * Static distance checks telling callers whether something may advance.
 */
using UnityEngine;

public class ProgressionControl : MonoBehaviour
{
    public static float UpdateTimes = 5f;

    //This progression function stops progress once the value reaches its max
	public static bool CanProgressWithMax(float DistanceRequired, float multiplier, float CurrentValue, float MaxValue)
    {
        // At or past its max this is false whatever the distance; otherwise the truncated distance
        // must exceed required times multiplier, so 100 and 2 need 201.
        if(CurrentValue >= MaxValue)
        {
            return false;
        }
        return LevelControl.GetDistance() > DistanceRequired * multiplier;
    }

    public static bool CanProgressWithoutMax(float DistanceRequired, float multiplier)
    {
        return LevelControl.GetDistance() > DistanceRequired * multiplier;
    }
}
