/*
 * Spawns coin prefabs as the level scrolls. Update adds up distance from gameSpeed, and when a
 * spawn gap is covered, SpawnCoin rolls CoinSpawnProbability. On success it places a burst of
 * stackable coins at a random land spawner and another at a random water spawner, or, when the
 * special countdown runs out, a single non-stackable coin at the water special point instead of
 * the water burst. A repeating UpdateCoinSpawn grows the bursts, shortens the special interval and
 * enlarges the stackable pool. Start must run first, since it fills the pool and reads spawner
 * positions from PowerUpSpawner on the same object.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour {

    public GameObject[] NonStackableCoins;
    public GameObject[] InitialCoins;
    public GameObject[] SecondCoins;
    bool secAdded;
    public GameObject[] ThirdCoins;
    bool thirdAdded;
    public float SecCoinDist = 400;
    public float ThirdCoinDist = 800;
    [Header("Coin Spawn Probabilities")]
    GameObject[] StackableCoins;

    public int CoinSpawnBurstMax = 5;
    public float CoinSpawnBurstMin = 1;
    public float CoinSpawnProbability = 0.5f;
    float coinSpawnIterationDist;
    public float CoinSpawnIterationDistInitial = 7;
    
    public float CoinSpawnBurstAddMax = 5;
    public float CoinSpawnBurstAddDistance = 300;
    float CoinSpawnMultiplier = 1;

    float coinTraveledDist;
    
    [Header("Special Text Coins")]
    public float CoinSpecialSpawnDistToActivate = 20;
    public float CoinSpecialSpawnDistMin = 100; //SPECIAL
    public float CoinSpecialSpawnDistMax = 170; //SPECIAL
    float CoinSpecialSpawnMultiplier = 1;

    public float CoinSpecialSpawnDistProgChange = 10; //SPECIAL
    public float CoinSpecialSpawnDistProgChangeDist = 300;
    public float CoinSpecialSpawnDistProgChangeMax = 4;

    /// <summary>
    /// Distance left before the next special coin; it only counts down once the level distance
    /// passes CoinSpecialSpawnDistToActivate.
    /// </summary>
    float coinSpecialDistLeft;

    float coinSize = 0.7f;
    /// <summary>
    /// Negative, so after a water special the next regular spawn needs 25 extra distance units.
    /// </summary>
    const float COIN_PADDING_FOR_SPECIAL = -25;
    /// <summary>
    /// Last coin placed by a burst or a water special; later spawns start to its right if it lies
    /// past their spawner.
    /// </summary>
    GameObject lastCoinSpawned;

    Vector3[] LandSpawners, WaterSpawners;
    Vector3 LandSpecialSpawnerPos, WaterSpecialSpawnerPos;

    void Start(){
        coinSpawnIterationDist = CoinSpawnIterationDistInitial;
        // The pool starts as a copy of InitialCoins and is only replaced by larger arrays in
        // AddNewCoins.
        StackableCoins = new GameObject[InitialCoins.Length];
        for(int i = 0; i<InitialCoins.Length; i++){
            StackableCoins[i] = InitialCoins[i];
        }
        LandSpawners = GetComponent<PowerUpSpawner>().GetLandSpawners();
        WaterSpawners = GetComponent<PowerUpSpawner>().GetWaterSpawners();
        LandSpecialSpawnerPos = GetComponent<PowerUpSpawner>().GetSpecialLandSpawner();
        WaterSpecialSpawnerPos = GetComponent<PowerUpSpawner>().GetSpecialWaterSpawner();

        coinSpecialDistLeft = Random.Range(CoinSpecialSpawnDistMin, CoinSpecialSpawnDistMax); //SPECIAL
    }

	void Update () {
        // The IsInvoking guard starts the progression timer once, on the first Update.
        if(!IsInvoking("UpdateCoinSpawn")){
            InvokeRepeating("UpdateCoinSpawn", ProgressionControl.UpdateTimes, ProgressionControl.UpdateTimes);
        }
        DistanceAdders();
        // Because this is an else-if, the special countdown is not checked or reset on a frame
        // where a regular spawn is due.
        if(CanSpawnCoin()){
            SpawnCoin(false);
        }else if(CanSpawnSpecialCoin()){
            SpawnCoin(true);
        }
	}

    void UpdateCoinSpawn(){
        // On each allowed step, both ends of the burst range rise by one, and CoinSpawnMultiplier
        // counts the steps and is passed back to the check.
        if(ProgressionControl.CanProgressWithMax(CoinSpawnBurstAddDistance, CoinSpawnMultiplier, CoinSpawnMultiplier, CoinSpawnBurstAddMax)){
            CoinSpawnBurstMax++;
            CoinSpawnBurstMin++;
            CoinSpawnMultiplier++;
        }
        if(ProgressionControl.CanProgressWithMax(CoinSpecialSpawnDistProgChangeDist, CoinSpecialSpawnMultiplier, CoinSpecialSpawnMultiplier, CoinSpecialSpawnDistProgChangeMax)){
            // Shifts the special window down, e.g. 100–170 becomes 90–160; this only affects the
            // next countdown draw, not the one in progress.
            CoinSpecialSpawnDistMin -= CoinSpecialSpawnDistProgChange;
            CoinSpecialSpawnDistMax -= CoinSpecialSpawnDistProgChange;
            CoinSpecialSpawnMultiplier++;
        }

        AddNewCoins();
    }
    void AddNewCoins(){
        // The flags make each append happen once, so picks stay uniform over every entry added so
        // far.
        if(!secAdded && ProgressionControl.CanProgressWithoutMax(SecCoinDist, 1)){
            secAdded = true;
            GameObject[] copy = StackableCoins;
            StackableCoins = new GameObject[StackableCoins.Length+SecondCoins.Length];
            for(int i = 0; i<copy.Length; i++){
                StackableCoins[i] = copy[i];
            }
            for(int i = 0; i < SecondCoins.Length; i++){
                StackableCoins[copy.Length+i] = SecondCoins[i];
            }
        }
        if(!thirdAdded && ProgressionControl.CanProgressWithoutMax(ThirdCoinDist, 1)){
            thirdAdded = true;
            GameObject[] copy = StackableCoins;
            StackableCoins = new GameObject[StackableCoins.Length+ThirdCoins.Length];
            for(int i = 0; i<copy.Length; i++){
                StackableCoins[i] = copy[i];
            }
            for(int i = 0; i < ThirdCoins.Length; i++){
                StackableCoins[copy.Length+i] = ThirdCoins[i];
            }
        }
    }

    void DistanceAdders(){
        // Distance is gameSpeed integrated over time, so nothing builds up while gameSpeed is
        // zero.
        coinTraveledDist += Time.deltaTime*LevelControl.gameSpeed;

        if(LevelControl.GetDistance() > CoinSpecialSpawnDistToActivate)
            coinSpecialDistLeft -= Time.deltaTime*LevelControl.gameSpeed; //SPECIAL
    }

    bool CanSpawnCoin(){
        if(coinTraveledDist >= coinSpawnIterationDist){    
            // Resetting to 0 drops any overshoot, so the next gap is measured from this frame.
            coinTraveledDist = 0;
            return true;
            }
        return false;
    }

    bool CanSpawnSpecialCoin(){
        if(coinSpecialDistLeft <= 0){
            // The countdown restarts here before SpawnCoin's probability roll, so a failed roll
            // means no special for that interval.
            coinSpecialDistLeft = Random.Range(CoinSpecialSpawnDistMin, CoinSpecialSpawnDistMax); //SPECIAL
            return true;
        }
        return false;
    }

    public void SpawnSpecial(PowerUpInformation.PConstants spawner){
        SpawnSpecialCoin(spawner);
    }
    void SpawnCoin(bool spawnWaterSpecial){
        float chance = Random.Range(0.0f, 1.0f);
        // Pass j 0 places the land burst; pass j 1 places the water burst or, with
        // spawnWaterSpecial, the water special, which returns because it is the last pass.
        if(chance <= CoinSpawnProbability){
        //Should spawn coin times
            //spawn based on each spawner
            for(int j = 0; j < 2; j++){
                if(spawnWaterSpecial && j == 1){
                    // This overrides the gap reset done in CanSpawnCoin.
                    coinTraveledDist = COIN_PADDING_FOR_SPECIAL;
                    SpawnSpecialCoin(PowerUpInformation.PConstants.WATER);
                    return;
                }else{
                    if(j == 1){
                        SpawnStackableCoin(WaterSpawners[Random.Range(0, WaterSpawners.Length)]);
                    }else{
                        SpawnStackableCoin(LandSpawners[Random.Range(0, LandSpawners.Length)]);
                    }
                }
            }
        }
    }
    float coinWidth;
    void SpawnStackableCoin(Vector3 location){
        
        GameObject coin = StackableCoins[Random.Range(0, StackableCoins.Length)];
        GameObject spawned = null;
        // This uses the float overload, and the loop runs while i < spawnTimes, so 2.3 yields
        // three coins.
        float spawnTimes = Random.Range(CoinSpawnBurstMin, CoinSpawnBurstMax);
        coinWidth = coin.GetComponent<BoxCollider2D>().size.x;
        for(int i = 0; i< spawnTimes; i++){
            Vector3 spawn = new Vector3(location.x, location.y);
            // The first coin starts 2.1 units past the previous last coin if that coin is right of
            // this spawner; the spawned check below overrides this for later coins.
            if(lastCoinSpawned != null){
                if(lastCoinSpawned.transform.position.x > location.x){
                    spawn = new Vector3(lastCoinSpawned.transform.position.x+coinSize*3, location.y);
                }
            }
            if(spawned != null){
                // Coins are spaced by collider width plus 0.7, e.g. width 1 gives x, x+1.7, x+3.4.
                spawn = new Vector3(spawned.transform.position.x+coinWidth+coinSize, location.y);
            }
            spawned = Instantiate(coin, spawn, Quaternion.identity);
        }
        // E.g. 7 + width 1 × 2.3 = 9.3. The water burst runs second, so its value replaces the
        // land burst's.
        coinSpawnIterationDist = CoinSpawnIterationDistInitial+coinWidth*spawnTimes;
        lastCoinSpawned = spawned;
    }

    void SpawnSpecialCoin(PowerUpInformation.PConstants specialLocation){
        Vector3 spawn = LandSpecialSpawnerPos;
        // Land specials use the fixed land point and neither check nor update lastCoinSpawned.
        if(specialLocation == PowerUpInformation.PConstants.LAND){
            Instantiate(NonStackableCoins[Random.Range(0, NonStackableCoins.Length)], spawn, Quaternion.identity);
            return;
        }
        if(specialLocation == PowerUpInformation.PConstants.WATER){
            // Water specials sit 1.4 units right of their point and are pushed past
            // lastCoinSpawned like bursts.
            spawn = new Vector3(WaterSpecialSpawnerPos.x+coinSize*2, WaterSpecialSpawnerPos.y);
        }

        if(lastCoinSpawned != null){
                if(lastCoinSpawned.transform.position.x > spawn.x){
                    spawn = new Vector3(lastCoinSpawned.transform.position.x+coinSize*3, spawn.y);
                }
            }

        lastCoinSpawned = Instantiate(NonStackableCoins[Random.Range(0, NonStackableCoins.Length)], spawn, Quaternion.identity);
    }
}
