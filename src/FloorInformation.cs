/*
 * Keeps spawn data for each floor type in FloorInfo, with one row per FType and one column per
 * FInfo, filled in Start from each Floors prefab's FloorSettings. While gameSpeed is positive,
 * UpdateFloors unlocks each type once the level distance passes its threshold, then raises its
 * probability by a fixed step per frame up to its maximum. The getters read that table using an
 * FType index.
 */
using UnityEngine;

public class FloorInformation : MonoBehaviour {

	public GameObject[] Floors = new GameObject[(int)(FType.SIZE)]; 
	public float[,] FloorInfo = new float[(int)(FType.SIZE), (int)(FInfo.SIZE)];

	void Start () {
        for(int i = 0; i < Floors.Length; i++){
            FloorSettings setting = Floors[i].GetComponent<FloorSettings>();
            int type = (int)(setting.type);
            // Stores the prefab's index in Floors so GetFloor can map a type back to it; a later
            // prefab with the same type overwrites the row.
            FloorInfo[type, (int)(FInfo.POSITION)] = i; //position
            FloorInfo[type, (int)(FInfo.CAN_SPAWN)] = (int)(setting.canSpawn); //can spawn
            FloorInfo[type, (int)(FInfo.CURRENT_PROBABILITY)] = setting.probability; //probability of spawn
            // Spread over probabilityIncreaseBlocks, e.g. 0.1 over 10 gives 0.01 added per
            // UpdateFloors call.
            FloorInfo[type, (int)(FInfo.PROBABILITY_INCREASE)] = setting.probabilityIncrease/setting.probabilityIncreaseBlocks; //probability increase rate
            FloorInfo[type, (int)(FInfo.CAN_SPAWN_DISTANCE)] = setting.canSpawnDistance;
            FloorInfo[type, (int)(FInfo.MAX_PROBABILITY)] = setting.maxProbability;
        }
    }
    void Update(){
        if(LevelControl.gameSpeed > 0){
            UpdateFloors();
        }
    }
    void UpdateFloors(){
        for(int i = 0; i < (int)(FType.SIZE); i++){
            if(FloorInfo[i,(int)(FInfo.CAN_SPAWN)] == (int)(FConstants.FALSE)){
                // Unlocking takes one call; increases begin on the following call.
                if(LevelControl.GetDistance() > FloorInfo[i, (int)(FInfo.CAN_SPAWN_DISTANCE)])
                    FloorInfo[i,(int)(FInfo.CAN_SPAWN)] = (int)(FConstants.TRUE);
            }else{
                // The add can overshoot by one step, e.g. 0.29 + 0.02 = 0.31 with max 0.3, and the
                // next call sets it back to 0.3.
                if(FloorInfo[i, (int)(FInfo.CURRENT_PROBABILITY)] < FloorInfo[i, (int)(FInfo.MAX_PROBABILITY)]) 
                    FloorInfo[i,(int)(FInfo.CURRENT_PROBABILITY)] += FloorInfo[i, (int)(FInfo.PROBABILITY_INCREASE)];
                else
                    FloorInfo[i,(int)(FInfo.CURRENT_PROBABILITY)] = FloorInfo[i, (int)(FInfo.MAX_PROBABILITY)];
            }
        }
    }

    public enum FConstants {FALSE, TRUE};
    public enum FType {REGULAR, BROKEN_FLOOR, SIZE};
	public enum FInfo {POSITION, CAN_SPAWN, CURRENT_PROBABILITY, PROBABILITY_INCREASE, CAN_SPAWN_DISTANCE, MAX_PROBABILITY, SIZE};

    public bool GetSpawn(int floor){
        return (int)FloorInfo[floor,(int)(FInfo.CAN_SPAWN)] == (int)FConstants.TRUE;
    }

    public float GetProbability(int floor){
        return FloorInfo[floor,(int)(FInfo.CURRENT_PROBABILITY)];
    }

    public GameObject GetFloor(int floor){
        return Floors[(int)FloorInfo[floor, (int)(FInfo.POSITION)]]; 
    }
}
