/*
 * Drives NPC traffic cars that move along discrete lanes and react to other cars and to the
 * player. Every live instance is kept in the shared static activeCars list, and UpdateActiveCars
 * culls the cars left behind a z mark and advances the rest. A car driving straight uses
 * CheckDodge to look for another car just ahead in its lane; if it finds one, it picks a new lane
 * index and enters a turn state. Update then slides the car sideways until it reaches that lane's
 * centre and restores the previous state. Static helpers test player collisions, report passed
 * cars, add rigidbodies after a crash and make one distant car change lane. Original rotations and
 * heights are cached per transform name for all instances.
 */
using UnityEngine;
using System.Collections.Generic;

abstract public class Car : DeObject
{
    public enum TURN_DIR {
        NORMAL,
        LEFT,
        RIGHT
    };
    /// <summary>
    /// Set by a hit at or above safeSpeed; Update then stops moving the car, and checkShouldTurn
    /// and randomNpcTurn ignore it.
    /// </summary>
    public bool IsCollider;
    public BoxCollider collider;
    public float Speed;
    public int Type;
    /// <summary>
    /// The setter treats any value other than the two turn codes like ST_NORMAL.
    /// </summary>
    protected const byte ST_NORMAL = 0;
    protected const byte ST_TURN_LEFT = 1;
    protected const byte ST_TURN_RIGHT = 2;
    protected int turnIdx;
    protected TURN_DIR dir = TURN_DIR.NORMAL;
    /// <summary>
    /// Holds the state that was current before the latest change; Update assigns it back when a
    /// lane change ends.
    /// </summary>
    protected byte _state;
    protected byte _preState;
    /// <summary>
    /// Scratch position built during Update and written back to the transform at the end of that
    /// call.
    /// </summary>
    protected Vector3 CurPos;
    /// <summary>
    /// Accumulates frame time while turning; each time it passes 0.2 the active indicator toggles,
    /// which makes it blink.
    /// </summary>
    protected float lightFlashInterval = 0.2f;
    protected GameObject brakeLightL;
    protected GameObject brakeLightR;
    protected GameObject turnLightL;
    protected GameObject turnLightR;

    /// <summary>
    /// Set by IsOvertake so each car is reported as passed at most once.
    /// </summary>
    public bool isOvertaked = false;
    public int curRoadIdx = 0;
    public float roadPosIdxOffset = 0.5f;
    /// <summary>
    /// While true the car blinks, is skipped by hit tests and lane checks, and runs at player speed
    /// plus 10; flashCar clears it.
    /// </summary>
    public bool flashing = false;
    public float carFlashInterval = 0.2f;
    public int rowIdx = 0;

    /// <summary>
    /// Police cars are never disposed by UpdateActiveCars for falling behind.
    /// </summary>
    public bool isPolice = false;

    public Car(int type, Transform trans)
        : base(trans)
    {
        // Values are cached only the first time a transform name is seen, so later cars with the
        // same name are reset to those first values.
        if (!originRotation.ContainsKey(trans.name))
        {
            originRotation.Add(trans.name, trans.eulerAngles);
        }

        if (!originPosY.ContainsKey(trans.name))
        {
            originPosY.Add(trans.name, trans.position.y);
        }

        // The transform needs a child Lights with RL, RR, TL and TR children; if any is missing,
        // the chained Find calls throw.
        Transform lights = trans.Find("Lights");
        brakeLightL = lights.Find("RL").gameObject;
        brakeLightR = lights.Find("RR").gameObject;
        turnLightL = lights.Find("TL").gameObject;
        turnLightR = lights.Find("TR").gameObject;
        brakeLightL.SetActive(false);
        brakeLightR.SetActive(false);
        turnLightL.SetActive(false);
        turnLightR.SetActive(false);


        Type = type;
        IsCollider = false;
        collider = trans.GetComponent<BoxCollider>();
        // _state starts at 0, which equals ST_NORMAL, so the setter returns early here and Speed
        // is first assigned in Update.
        state = ST_NORMAL;
        SetActive (true);
        SetY(originPosY[trans.name],false);

        flashing = false;
        isPolice = false;
    }

    /// <summary>
    /// Sideways step added to or taken from x on every Update call while turning; it is not scaled
    /// by frame time.
    /// </summary>
    protected static readonly Vector3 alarmSpeed = new Vector3(0.03f, 0f, 0f);

    protected static readonly Dictionary<string, Vector3> originRotation = new Dictionary<string, Vector3>();

    /// <summary>
    /// Shared registry scanned by the static helpers; their loops run backwards so entries with a
    /// null car or transform can be removed in place.
    /// </summary>
    public static readonly List<Car> activeCars = new List<Car>();

    public static readonly Dictionary<string, float> originPosY = new Dictionary<string, float>();

    /// <summary>
    /// Tilts the body for a lane change, always starting from the cached original rotation so
    /// repeated turns do not add up: left subtracts 5 degrees and right adds 5, on y for the police
    /// car type and on z otherwise. Asking for the current direction returns at once.
    /// </summary>
    protected void Turn(TURN_DIR dir)
    {
        if (this.dir == dir)
        {
            return;
        }
        this.dir = dir;
        if (dir == TURN_DIR.NORMAL)
        {
            Go.to(transform, 0.3f, new GoTweenConfig().rotation(originRotation[transform.name]));
        }
        else
        {
            Vector3 angle;
            if (dir == TURN_DIR.LEFT)
            {
                angle = originRotation [transform.name];

                if (Type == Global.POLICE_CAR_TYPE) {
                    angle.y -= 5;
                } else {
                    angle.z -= 5;
                }
             
                Go.to(transform, 0.3f, new GoTweenConfig().rotation(angle));
            }
            else
            {
                angle = originRotation [transform.name];

                if (Type == Global.POLICE_CAR_TYPE) {
                    angle.y += 5;
                } else {
                    angle.z += 5;
                }
               
                Go.to(transform, 0.3f, new GoTweenConfig().rotation(angle));
            }
        }
    }

    /// <summary>
    /// A change records the old value in _preState. Entering a turn lights only that side's
    /// indicator. Entering NORMAL, or any unknown value, recomputes Speed from the lane,
    /// straightens the body, turns off both indicators and resets the blink timer. Assigning the
    /// current value does nothing and keeps _preState.
    /// </summary>
    virtual public byte state
    {
        set
        {
            if (_state == value)
            {
                return;
            }
            _preState = _state;
            switch (value)
            {
                case ST_TURN_LEFT:
                    Turn(TURN_DIR.LEFT);
                    turnLightL.SetActive(true);
                    turnLightR.SetActive(false);
                    break;
                case ST_TURN_RIGHT:
                    Turn(TURN_DIR.RIGHT);
                    turnLightL.SetActive(false);
                    turnLightR.SetActive(true);
                    break;
                case ST_NORMAL:
                default:
                    Speed = getCarRoadSpeed();
                    Turn(TURN_DIR.NORMAL);
                    turnLightL.SetActive(false);
                    turnLightR.SetActive(false);
                    lightFlashInterval = 0f;
                    break;
            }
            _state = value;
        }
        get
        {
            return _state;
        }
    }

    /// <summary>
    /// Inactive cars are skipped. A flashing car blinks and may be pushed ahead, and a collided car
    /// stops moving here. Otherwise a turning car slides toward its target lane, a straight car
    /// checks whether it must dodge, and z then advances by Speed times frame time.
    /// </summary>
    virtual protected void Update()
    {
        if (!active)
        {
            return;
        }

        if (flashing){
            //闪烁
            carFlashInterval += Time.deltaTime;
            // Toggles the whole GameObject each time 0.2 of time has built up.
            if (carFlashInterval > 0.2f) {
                carFlashInterval = 0;
                gameObject.SetActive(!gameObject.activeSelf);
            }
            //前移，确保可以碰撞
            if(IsCollider == false){
                Vector3 pos = transform.position;
                float subZ = pos.z - Game.Instance.mycarTrans.position.z;
                // The car is pushed forward by 1.5 times the player's z speed only while it is
                // between 1 and 5 units ahead of the player.
                if(subZ < 5)
                {
                    if(subZ > 1)
                    {
                        pos.z += (Game.Instance.moveSpeed.z * 1.5f) *Time.deltaTime;
                    }
                }
                transform.position = pos;
            }
        }
        //碰上了
        if (IsCollider)
        {
            return;
        }

        // Refreshed every frame, so a lane index changed by CheckDodge or randomNpcTurn changes
        // speed at once.
        Speed = getCarRoadSpeed();

        CurPos = transform.position;
        switch (_state)
        {
            case ST_TURN_LEFT:
                CurPos -= alarmSpeed;
                // The turn ends when x is within 0.1 of the target centre: x snaps to it and the
                // previous state is restored, which resets speed, rotation and lights. At 0.03 per
                // call, a lane 2.0 away takes about 64 calls.
                if (Mathf.Abs(CurPos.x - getCarRoadPosX()) < 0.1f)
                {
                    CurPos = new Vector3(getCarRoadPosX(), CurPos.y, CurPos.z);
                    state = _preState;
                }
                lightFlashInterval += Time.deltaTime;
                if (lightFlashInterval > 0.2f)
                {
                    lightFlashInterval = 0;
                    turnLightL.SetActive(!turnLightL.activeSelf);
                }
                break;
            case ST_TURN_RIGHT:
                CurPos += alarmSpeed;
                if (Mathf.Abs(CurPos.x - getCarRoadPosX()) < 0.1f)
                {
                    CurPos = new Vector3(getCarRoadPosX(), CurPos.y, CurPos.z);
                    state = _preState;
                }
                lightFlashInterval += Time.deltaTime;
                if (lightFlashInterval > 0.2f)
                {
                    lightFlashInterval = 0;
                    turnLightR.SetActive(!turnLightR.activeSelf);
                }
                break;
            default:
                // Dodge checks run only while driving straight, so a turning car never starts a
                // second lane change.
                CheckDodge();
                break;
        }
        // Overrides the lane speed computed above.
        if (flashing) {
            Speed = Game.Instance.moveSpeed.z + 10;
        }
        CurPos.z += (Speed * Time.deltaTime);
        transform.position = CurPos;
    }
   

    /// <summary>
    /// Looks for another straight-driving, nearby car whose x is within 0.5 of this car and that is
    /// ahead by less than Z_OFFSET. The first one found makes this car move inward from an edge
    /// lane, or pick a side 50/50 from a middle lane. The car then sets curRoadIdx without moving
    /// x, enters the matching turn state and returns true. While scanning, entries with a null car
    /// or transform are pruned.
    /// </summary>
    protected bool CheckDodge()
    {
        //如果与前面的车的水平距离小于此长度，那么存在避让的问题
        Car car = null;
        float X_OFFSET = 0.5f;
        // With an npcRowDis of 10, Z_OFFSET is 4: a car 3 units ahead triggers a dodge and one 5
        // units ahead does not.
        float Z_OFFSET = Global.instance.npcRowDis*0.4f;
        float curPosX = transform.position.x;
        for(int i = activeCars.Count-1; i>=0; i--){
            car = activeCars[i];
            if (car == null || car.transform == null) {
                activeCars.RemoveAt (i);
                continue;
            }
            if(car.isCarCanCheck() == false){
                continue;
            }
            if (car != this && car.state == ST_NORMAL)
            {
                float offsetX = car.GetX() - curPosX;
                float offsetZ;
                if (Mathf.Abs(offsetX) < X_OFFSET)
                {
                    offsetZ = car.GetZ() - transform.position.z;
                    if (offsetZ < Z_OFFSET && offsetZ>0)
                    {
                        ////被追尾了;
                        ////避让，三条路，如果在最左边，那么变成向中间（右边），如果在最右边，变成往中间（左），否则随机选择一个
                        if (curRoadIdx >= Global.CAR_ROAD_POS_IDX.Length-1)
                        {
                            // The index is set before the state so that from the next Update the
                            // car slides toward the new lane centre at that lane's speed.
                            updateRoadIdx(curRoadIdx - 1, false);
                            state = ST_TURN_LEFT;
                        }
                        else if (curRoadIdx <= 0)
                        {
                            updateRoadIdx(curRoadIdx + 1, false);
                            state = ST_TURN_RIGHT;
                        }
                        else
                        {
                            if(Random.Range(0f,1f) < 0.5f)
                            {
                                updateRoadIdx(curRoadIdx - 1, false);
                                state = ST_TURN_LEFT;
                            }else
                            {
                                updateRoadIdx(curRoadIdx + 1, false);
                                state = ST_TURN_RIGHT;
                            }
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Unregisters the car. If it still has a transform, the car is deactivated (rotation restored,
    /// collider disabled), its collision flag is cleared and any Rigidbody added after a crash is
    /// removed before the transform reference is dropped.
    /// </summary>
    public override void Dispose()
    {
        activeCars.Remove(this);
        if (transform)
        {
            SetActive(false);
            IsCollider = false;
            Rigidbody rig = transform.GetComponent<Rigidbody>();
            if (rig != null){
                GameObject.Destroy(rig);
            }
            transform = null;
        }
    }


    /// <summary>
    /// Each call resets rotation to the cached original and matches the collider to the flag.
    /// Activation adds the car to activeCars once; deactivation leaves it listed, and only Dispose
    /// removes it.
    /// </summary>
    public override void SetActive(bool value)
    {
        base.SetActive(value);
        transform.eulerAngles = originRotation[transform.name];
        collider.enabled = value;
        if (value && !activeCars.Contains(this))
        {
            activeCars.Add(this);
        }
    }

    //检查是否碰到了活动车辆
    public static bool HitTestWithActiveCars(Collider collider)
    {
        Car car = null;
        for (int i = activeCars.Count-1; i >= 0; i-- )
        {
            car = activeCars[i];
            if (car == null || car.transform == null) {
                activeCars.RemoveAt (i);
                continue;
            }
            if (car.flashing)
            {
                continue;
            }
            //只检查附近的车.
            if (car.isCarCanCheck() == false)
            {
                continue;
            }
            if (car.collider.bounds.Intersects(collider.bounds))
            {
                //撞上了
                if (Game.Instance.moveSpeed.z < Global.instance.safeSpeed)
                {
                    car.flashCar();
                    Game.Instance.curSpeedState = Game.SPEED_STATE.SLOW_DOWN;
                    Game.Instance.shakeCam(1f);
                }
                else
                {
                    car.IsCollider = true;
                    car.Speed = 0f;
                    AddRigidOnActiveCars();
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns one nearby, unmarked car that the given transform has passed in z and marks it, or
    /// null if there is none. Only one car is reported per call, even when several were passed.
    /// </summary>
    public static Transform IsOvertake(Transform myCar)
    {
        Car car = null;
        for(int i = activeCars.Count-1; i>=0; i--){
            car = activeCars [i];
            if (car == null || car.transform == null) {
                activeCars.RemoveAt (i);
                continue;
            }
            if (car.isCarCanCheck() == false)
            {
                continue;
            }

            if (myCar.position.z > car.transform.position.z && car.isOvertaked == false)
            {
                car.isOvertaked = true;
                return car.transform;
            }
        }
        return null;
    }

    /// <summary>
    /// After a hard crash, gives every nearby live car a Rigidbody with NPC mass and drag.
    /// </summary>
    public static void AddRigidOnActiveCars()
    {
        Car car = null;
        for (int i = activeCars.Count-1; i >= 0; i--)
        {
            car = activeCars[i];
            if (car == null || car.transform == null) {
                activeCars.RemoveAt (i);
                continue;
            }
            if (car.isCarCanCheck() == false)
            {
                continue;
            }

            AddRigidOnCar(car);
        }
    }

    /// <summary>
    /// Reuses an existing Rigidbody instead of adding a second one, and returns null for a car
    /// without a transform.
    /// </summary>
    public static Rigidbody AddRigidOnCar(Car car)
    {
        if (car == null || car.transform == null)
        {
            return null;
        }
        Rigidbody rig = car.transform.GetComponent<Rigidbody>();
        if (rig == null)
        {
            rig = car.transform.gameObject.AddComponent<Rigidbody>();
        }

        rig.mass = Global.NPC_CAR_MASS;
        rig.drag = Global.NPC_CAR_DRAG;

        return rig;
    }

    /// <summary>
    /// Disposes non-police cars whose z is at or below outSign and runs Update on the rest. Going
    /// backwards means Dispose's removal of the current entry never shifts entries still to be
    /// visited.
    /// </summary>
    public static void UpdateActiveCars(float outSign)
    {
        Car car = null;
        for (int i = activeCars.Count-1; i >= 0; i--)
        {
            car = activeCars[i];
            if (car == null || car.transform == null) {
                activeCars.RemoveAt (i);
                continue;
            }

            if (!car.isPolice) {
                if (car.transform.position.z <= outSign)
                {
                    car.Dispose();
                    continue;
                }
            }
            
            car.Update();
        }
    }

    /// <summary>
    /// Dispose removes each car as the loop reaches it, and the final Clear leaves the list empty.
    /// </summary>
    public static void ClearActiveCars()
    {
        Car car = null;
        for (int i = activeCars.Count-1; i >= 0; i--)
        {
            car = activeCars[i];
            if (car == null || car.transform == null)
            {
                activeCars.RemoveAt(i);
                continue;
            }

            car.Dispose();
        }
        activeCars.Clear();
    }

    /// <summary>
    /// 设置所在车道序号;
    /// </summary>
    /// <param name="idx"></param>
    public void updateRoadIdx(int idx, bool resetPos = false)
    {
        curRoadIdx = idx;
        // Cars sit half a lane toward the centre: for a positive CAR_ROAD_POS_IDX entry n the
        // centre is (n - 0.5) * ROAD_PER_WIDTH, otherwise (n + 0.5) * ROAD_PER_WIDTH. idx must be
        // a valid index into CAR_ROAD_POS_IDX.
        roadPosIdxOffset = 0.5f;
        int tempRoadId = Global.CAR_ROAD_POS_IDX[idx];
        if (tempRoadId > 0)
        {
            roadPosIdxOffset *= -1;
        }
        // With resetPos false only the target lane changes and Update slides x over later frames;
        // with true x jumps straight to the lane centre.
        if (resetPos)
        {
            SetX( (tempRoadId + roadPosIdxOffset)*Global.ROAD_PER_WIDTH, false);
        }
    }

    /// <summary>
    /// 获取当前速度;
    /// </summary>
    /// <returns></returns>
    public float getCarRoadSpeed()
    {
        // Speed grows with lane index from the selected player car's minSpeed. With minSpeed 20
        // and npcPerRoadSpeed 5, lane 2 gives 20 + 5 × 3 = 35.
        return (Global.instance.myCars[LocalDB.selectCar].minSpeed + Global.instance.npcPerRoadSpeed * (curRoadIdx+1));
    }

    /// <summary>
    /// 获取当前车道的位置;
    /// </summary>
    /// <returns></returns>
    public float getCarRoadPosX()
    {
        // With an entry of -1 the offset is 0.5, giving -0.5 lane widths; with an entry of 2 it is
        // -0.5, giving 1.5 widths.
        return (Global.CAR_ROAD_POS_IDX[curRoadIdx] + roadPosIdxOffset) * Global.ROAD_PER_WIDTH;
    }

    /// <summary>
    /// 让车闪烁，
    /// </summary>
    public void flashCar()
    {
        // Calls made while already flashing are ignored, so only one delayed dispose is queued;
        // after a delay of 1.5 the flag is cleared and the car disposed.
        if (flashing)
        {
            return;
        }
        flashing = true;
        carFlashInterval = 0;

        DelayInvoke.delayDo(delegate {
            flashing = false;
            Dispose();
            },1.5f);

    }

    /// <summary>
    /// 当自车在本车前方M时，不检查;
    /// </summary>
    /// <returns></returns>
    public bool isCarCanCheck()
    {
        // Cars more than CHECK_NPC_DIS ahead of the player are skipped; cars level with or behind
        // the player always qualify.
        if (transform.position.z - Game.Instance.mycarTrans.position.z > Global.CHECK_NPC_DIS)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 给出当前检查车辆转弯方向;0,1,-1 分别表示不变，向右，向左;
    /// </summary>
    /// <returns></returns>
    public int checkShouldTurn(bool forceTurn = false)
    {
        // Returns -1, 0 or 1. It scans other live cars that are close in z. A car within
        // CHECK_TURN_MIN_DIS_X laterally, or forceTurn, makes a turn worth considering. Afterwards
        // curRoadIdx is recomputed from x, edge lanes close their outward side, and the result is
        // the only open side, a random side if both are open, or 0.
        int resultVal = 0;
        //如果前方有车，那么检查最近的车道
        Vector3 curVect = transform.position;
        Vector3 otherVect;
        Car tempCar = null;
        bool canTurnLeft = true;
        bool canTurnRight = true;

        bool xCheck = forceTurn;
        Vector3 tempV3;
        float carLength = collider.size.z;
        for (int i = activeCars.Count-1; i >=0 ; i--)
        {
            tempCar = activeCars[i];
            if (tempCar == this || tempCar.active == false || tempCar.IsCollider || tempCar.flashing)
            {
                continue;
            }
            otherVect = tempCar.transform.position;
            tempV3 = curVect - otherVect;
            // Together the two tests keep cars whose z difference has an absolute value under
            // CHECK_TURN_MIN_DIS_Z.
            if (tempV3.z > -Global.CHECK_TURN_MIN_DIS_Z && Mathf.Abs(tempV3.z) < Global.CHECK_TURN_MIN_DIS_Z)
            {
                if (Mathf.Abs(tempV3.x) < Global.CHECK_TURN_MIN_DIS_X)
                {
                    xCheck = true;
                }
                // A car overlapping in z (within this car's collider length) blocks a side:
                // anything with dx under 5.2 clears canTurnLeft, over -5.2 clears canTurnRight.
                if (tempV3.z > -carLength && Mathf.Abs(tempV3.z) < carLength)
                {
                    if(tempV3.x < 5.2f)
                    {
                        canTurnLeft = false;
                    }
                    if (tempV3.x > -5.2f)
                    {
                        canTurnRight = false;
                    }
                }
            }
        }

        if (xCheck)
        {
            // Overwrites the lane index from the actual x, so a caller's curRoadIdx ± 1 starts
            // from where the car really is.
            curRoadIdx = convertPosToRoadIdx(transform.position);

            if (curRoadIdx == 0)
            {
                canTurnLeft = false;
            }
            else if (curRoadIdx == Global.CAR_ROAD_POS_IDX.Length - 1)
            {
                canTurnRight = false;
            }
            
            //左右都可以的情况;
            if (canTurnLeft && canTurnRight)
            {
                // The integer Range excludes 10, so 4 of the 9 values (1 to 4) give a right turn.
                if (UnityEngine.Random.Range(1, 10) < 5)
                {
                    resultVal = 1;
                }
                else
                {
                    resultVal = -1;
                }
                // This replaces the random pick with the direction of the player's lane, and gives
                // 0 when the lanes match; it applies only when both sides are open.
                if (forceTurn)
                {
                    //获取对应的方向;
                    int targetIdx = convertPosToRoadIdx(Game.Instance.mycarTrans.position);
                    if (targetIdx > curRoadIdx)
                    {
                        resultVal = 1;
                    }
                    else if (targetIdx < curRoadIdx)
                    {
                        resultVal = -1;
                    }else
                    {
                        resultVal = 0;
                    }
                }
            }else if (canTurnLeft)
            {
                resultVal = -1;
            }
            else if (canTurnRight)
            {
                resultVal = 1;
            }
        }

        return resultVal;
    }

    /// <summary>
    /// 中心坐标转换为道路序号索引;
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public int convertPosToRoadIdx(Vector3 pos)
    {
        // Returns the index whose lane centre, using the same half-lane offsets as updateRoadIdx,
        // is nearest to pos.x. Ten lane widths serve as the starting bound, and the strict
        // comparison while scanning from the last index sends ties to the higher index. With
        // entries {-1, 1} and a width of 4, the centres are -2 and 2, so x = 1.5 maps to index 1.
        int targetRoadIdx = 0;
        float distance = Global.ROAD_PER_WIDTH * 10;
        float tempDis = 0;
        float tempOffset = 0;
        for (int i = Global.CAR_ROAD_POS_IDX.Length - 1; i >= 0; i--)
        {
            int idx = Global.CAR_ROAD_POS_IDX[i];
            if (idx > 0)
            {
                tempOffset = -0.5f;
            }
            else
            {
                tempOffset = 0.5f;
            }
            tempDis = Mathf.Abs(pos.x - (Global.CAR_ROAD_POS_IDX[i] + tempOffset) * Global.ROAD_PER_WIDTH);
            if (tempDis < distance)
            {
                distance = tempDis;
                targetRoadIdx = i;
            }
        }
        return targetRoadIdx;
    }

    /// <summary>
    /// 进入检测区域的npc，随机一个转弯;
    /// </summary>
    /// <returns></returns>
    public static bool randomNpcTurn()
    {
        // Collects live, straight-driving cars that are not collided or flashing and are 50 to 100
        // units ahead of the player. It then asks each for a forced turn, in reverse order of
        // collection. The first nonzero answer moves that car one lane to that side and returns
        // true, so at most one car turns per call.
        bool resultVal = false;
        float flashStartZ = 50f;
        float flashEndZ = 100f;
        List<Car> tempCars = new List<Car>();
        Car tempCar = null;
        float mycarZ = Game.Instance.mycarTrans.position.z;
        float subZ = 0;
        for(int i = activeCars.Count-1; i>=0; i--)
        {
            tempCar = activeCars[i];
            if (tempCar.transform != null && tempCar.active && tempCar.IsCollider == false && tempCar.flashing == false
                && tempCar.state != ST_TURN_LEFT && tempCar.state != ST_TURN_RIGHT)
            {
                subZ = tempCar.transform.position.z - mycarZ;
                if (subZ > flashStartZ && subZ < flashEndZ)
                {
                    tempCars.Add(tempCar);
                }
            }
        }

        float resultMove;
        for (int i = tempCars.Count-1; i >= 0; i--)
        {
            tempCar = tempCars[i];
            resultMove = tempCar.checkShouldTurn(true);
            if (resultMove != 0)
            {
                if (resultMove == 1)
                {
                    tempCar.updateRoadIdx(tempCar.curRoadIdx + 1, false);
                    tempCar.state = Car.ST_TURN_RIGHT;
                }
                else
                {
                    tempCar.updateRoadIdx(tempCar.curRoadIdx - 1, false);
                    tempCar.state = Car.ST_TURN_LEFT;
                }
                resultVal = true;
                break;
            }
        }

        return resultVal;
    }
}
