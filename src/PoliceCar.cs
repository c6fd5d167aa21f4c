/*
 * A police car that follows the player, passes them, moves into their lane ahead, slows down until
 * it falls behind, and then follows again. Update runs this cycle as a state machine and moves the
 * car along z by Speed each frame. The state setter applies each state's speed, siren and turn,
 * and lane changes use temporary turn states that return to _preState. Active places the car
 * behind the player, but not while the shared cooldown after the last Dispose is running.
 * CheckCollisition stops both cars on contact and hands them to physics.
 */
using UnityEngine;
using NorvaDex.Utils;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using System;


public class PoliceCar : Car
{
    /// <summary>
    /// These are the police-only states. Any other value, including the 0 used by Active, Dispose
    /// and crashes, goes to the default branch.
    /// </summary>
    private const byte ST_CHASE = 3;
    private const byte ST_OVERTAKE = 4;
    private const byte ST_OVERHEAD = 5;

    private float _keepChaseTime;   //跟车时间 
    /// <summary>
    /// This is static, so a single cooldown covers all police cars.
    /// </summary>
    private static float _lastDeactiveTime = 0;

    public PoliceCar(Transform trans)
        : base(Global.POLICE_CAR_TYPE, trans)
    {
        // Starting inactive also stops and disables the siren through soundOff.
        SetActive(false);
        isPolice = true;
    }


    public override void SetActive(bool value)
    {
        base.SetActive(value);
        if (value) {
            soundOff = LocalDB.soundOff;
        }
        else {
            soundOff = true;
        }
    }

    /// <summary>
    /// The setter needs an AudioSource on the object. Passing false restarts the clip from its
    /// start, and passing true stops it and disables the source.
    /// </summary>
    public bool soundOff { 
        set { 
            AudioSource audioSource = transform.GetComponent<AudioSource>();
            if (value) {
                audioSource.Stop();
                 audioSource.enabled = false;
            }
            else {
                audioSource.enabled = true;
                if (audioSource.isPlaying) {
                    audioSource.Stop();
                }
                audioSource.Play();
            }
        } 
    }

    public override byte state
    {
        get { return _state; }
        set
        {
            // Setting the same state again does nothing, so the side effects run only on real
            // transitions.
            if (_state == value)
                return;
            switch (value)
            {
                case ST_CHASE:
                    soundOff = LocalDB.soundOff;
                    // Chase speed is the player's z speed plus a catch-up bonus.
                    Speed = Game.Instance.moveSpeed.z + Global.POLICE_CHASE_DIS_SPEED;
                    break;
                case ST_OVERTAKE:
                    soundOff = LocalDB.soundOff;
                    if (UnityEngine.Random.Range(0, 1.0f) < 0.5f)
                        Turn(Car.TURN_DIR.LEFT);
                    else
                        Turn(Car.TURN_DIR.RIGHT);
                    break;
                case ST_OVERHEAD:
                    Turn(Car.TURN_DIR.NORMAL);
                    break;
                default:
                    // Any other state falls back to the minimum speed of the player's selected
                    // car.
                    Speed = Global.instance.myCars[LocalDB.selectCar].minSpeed;
                    break;
            }
            base.state = value;
        }
    }

    //一辆跟着player后面的警车的行为策略，状态的切换是最主要的
    //状态 ST_CHASE 跟在player后面，距离小于10时按一定概率进入ST_OVERTAKE状态。
    //状态ST_OVERTAKE超车，超车汽车行驶速度比平时快，超过player且不紧挨着时对准player所在车道后进入ST_OVERHEAD状态。
    //状态ST_OVERHEAD 在player前方减速，重新落到player后方时回到ST_CHASE状态。
    protected override void Update()
    {
        if (!active) return;
        // Flashing toggles the car's visibility every 0.2 seconds. It runs before the IsCollider
        // return, so a crashed car still blinks.
        if (flashing) {
            carFlashInterval += Time.deltaTime;
            if (carFlashInterval > 0.2f) {
                carFlashInterval = 0;
                transform.gameObject.SetActive(!transform.gameObject.activeSelf);
            }
        }
        if (IsCollider) return;
        Transform mycarTrans = Game.Instance.mycarTrans;
        float carspeedz = Game.Instance.moveSpeed.z;
        CurPos = transform.position; 
        // dz is positive when the police car is ahead of the player.
        float dz = CurPos.z - mycarTrans.position.z;
        float dpx = CurPos.x - mycarTrans.position.x;
        switch (_state)
        {
            case ST_CHASE:         //跟车
                // Within 10 units behind or anywhere ahead, the car matches the player's speed;
                // for example, dz of -20 gets the speed bonus instead.
                if (dz > -10.0f)   //前方
                {
                    Speed = carspeedz;
                    if (Time.time > _keepChaseTime)
                    {
                        // Once the chase time is over, there is a 70% chance of passing; otherwise
                        // the chase is extended by a random time.
                        if (UnityEngine.Random.Range(0, 1.0f) < 0.7f)
                            state = ST_OVERTAKE;
                        else
                            _keepChaseTime = Time.time + UnityEngine.Random.Range(Global.MIN_KEEP_CHASE_TIME, Global.MAX_KEEP_CHASE_TIME);
                    }
					takeDifferentRoadToPlayer();
                }
                else
                {
                    Speed = carspeedz + Global.POLICE_CHASE_DIS_SPEED;
                }
                break;
            case ST_OVERTAKE:      //超车
                if (dz > 0)        //刚完成超车
                {
                    // More than 9 units ahead, the car moves 0.05 in x per frame toward the
                    // player's x. For example, dpx 0.3 takes four frames to reach 0.1, which is
                    // not above 0.1, so the car switches to ST_OVERHEAD.
                    if (dz > 9)    //不贴着player的车
                    {
                        Speed = carspeedz;
                        if (dpx > 0.1f)
                        {
                            CurPos.x -= 0.05f;
                            Turn(Car.TURN_DIR.LEFT);
                        }
                        else if (dpx < -0.1f)
                        {
                            CurPos.x += 0.05f;
                            Turn(Car.TURN_DIR.RIGHT);
                        }
                        else
                            state = ST_OVERHEAD;
                    }
                    else
                    {
                        Turn(Car.TURN_DIR.NORMAL);
                        Speed = carspeedz + Global.POLICE_CHASE_DIS_SPEED;
                    }
                    // This sets the road index to the player's lane.
                    updateRoadIdx(convertPosToRoadIdx(mycarTrans.position));
                }
                else
                {
                    // When 14 units or less behind, the car moves off the player's lane before
                    // passing.
                    if (dz > -14.0f)
                    {
                        Speed = carspeedz;
                        takeDifferentRoadToPlayer();
                    }
                    Speed = carspeedz + Global.POLICE_CHASE_DIS_SPEED;
                }
                break;
            case ST_OVERHEAD:   //超过player
                // At 80% of the player's speed, the car drops back and resumes the chase once it
                // is within 10 units behind.
                Speed = carspeedz * 0.8f;
                if (dz < 0 && dz > -10.0f)
                    state = ST_CHASE;
                break;
            case Car.ST_TURN_LEFT://左转向
                // Each frame closes 10% of the remaining gap, so a gap of 1.0 needs 16 frames to
                // fall below 0.2. Then x snaps to the lane and the previous state is restored.
                CurPos.x = Mathf.Lerp(CurPos.x, getCarRoadPosX(), 0.1f);
                if (Mathf.Abs(CurPos.x - getCarRoadPosX()) < 0.2f)
                {
                    CurPos.x = getCarRoadPosX();
                    state = _preState;
                }
                break;
            case Car.ST_TURN_RIGHT://右转向
                CurPos.x = Mathf.Lerp(CurPos.x, getCarRoadPosX(), 0.1f);
                if (Mathf.Abs(CurPos.x - getCarRoadPosX()) < 0.2f)
                {
                    CurPos.x = getCarRoadPosX();
                    state = _preState;
                }
                break;
            default:
                // After Active, the car waits in this branch until it is more than 10 units
                // behind, then starts chasing.
                if (dz < -10.0f && _state != ST_OVERTAKE)
                    state = ST_CHASE;
                break;
        }

        CurPos.z += Speed * Time.deltaTime;
        transform.position = CurPos;

        //状态切换
        if (_state != Car.ST_TURN_LEFT && _state != Car.ST_TURN_RIGHT)
        {
            // A result of 1 means one lane up in index and -1 means one lane down. This check is
            // skipped while a turn is already running.
            int turnroad = checkShouldTurn(false);
            if (turnroad == 1)
            {
                state = Car.ST_TURN_RIGHT;
                updateRoadIdx(curRoadIdx + 1, false);
            }
            else if (turnroad == -1)
            {
                state = Car.ST_TURN_LEFT;
                updateRoadIdx(curRoadIdx - 1, false);
            }
        }

        // A car left more than 300 units behind is flagged so Update stops, then disposed, which
        // starts the cooldown.
        if (Game.Instance.mycarTrans.position.z - CurPos.z > 300)
        {
            IsCollider = true;
            Dispose();
        }
        CheckCollisition();
    }

    private void CheckCollisition()
    {
        Car car = null;
        // The loop walks the cars backward and handles only the first overlap found.
        for (int i = Car.activeCars.Count - 1; i >= 0; i--)
        {
            car = Car.activeCars[i];
            if (car == this) continue;
            if (car.collider.bounds.Intersects(collider.bounds))
            {
                Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_GAME.collision);
                IsCollider = true;
                Speed = 0;
                car.IsCollider = true;
                car.Speed = 0;
                car.flashCar();flashCar();

                AddRigidOnCar(car);
                Rigidbody rigidbody = transform.GetComponent<Rigidbody>();
                if (rigidbody == null)
                {
                    rigidbody = transform.gameObject.AddComponent<Rigidbody>();
                }
                // The push is +12 along local z if the last turn was right, otherwise -12, plus a
                // random yaw torque.
                rigidbody.AddRelativeForce(new Vector3(0, 0, dir == TURN_DIR.RIGHT ? 12 : -12));
                rigidbody.AddTorque(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));
                // State 0 runs the setter's default branch, which sets minSpeed. IsCollider
                // already stops Update from moving the car.
                state = 0;

                break;
            }
        }

    }

    public void Active()
    {
        // Activation is refused while the car is active or the shared cooldown has not passed.
        if (Time.time - _lastDeactiveTime < Global.instance.policeCarActiveInterval || active) return;
        // The state is set directly, so the setter's speed and siren effects are skipped.
        _state = 0;
        SetActive(true);
        updateRoadIdx(UnityEngine.Random.Range(0, Global.CAR_ROAD_POS_IDX.Length), true);
        SetY(Car.originPosY[transform.name], false);
        // The car spawns 30 to 99 units behind the player. Its speed is 0.6, 0.7 or 0.8 times
        // minSpeed, for example 35 when minSpeed is 50.
        SetZ(Game.Instance.mycarTrans.position.z - UnityEngine.Random.Range(30, 100), false);
        Speed = UnityEngine.Random.Range(6, 9) * 0.1f * Global.instance.myCars[LocalDB.selectCar].minSpeed;
    }

    /// <summary>
    /// pool的回收
    /// </summary>
    public override void Dispose()
    {
        if (transform)
        {
            IsCollider = false;
            _state = 0;
            // This time starts the activation cooldown for every police car.
            _lastDeactiveTime = Time.time;
            Rigidbody rigidbody = transform.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                // This removes the Rigidbody that a crash may have added.
                MonoBehaviour.Destroy(rigidbody);
            }
            SetActive(false);
        }
    }

	/// <summary>
    /// 和player距离小于指定值时，开启多车道的轮询，根据位置信息，调整车所在的车道
    /// </summary>
    void takeDifferentRoadToPlayer()
    {
        float px = transform.position.x - Game.Instance.mycarTrans.position.x;
        // Only acts when the car is laterally closer to the player than
        // Global.CHECK_TURN_MIN_DIS_X.
        if (Mathf.Abs(px) < Global.CHECK_TURN_MIN_DIS_X)
        {
            int idx = convertPosToRoadIdx(transform.position);
            if (px > 0)
            {
                // At the last index, the car jumps two lanes down instead of going past the edge;
                // with three lanes, index 2 becomes 0. At index 0 it jumps up two in the same way.
                if (idx == Global.CAR_ROAD_POS_IDX.Length - 1)
                {
                    idx -= 2;
                    state = Car.ST_TURN_LEFT;
                }
                else
                {
                    idx++;
                    state = Car.ST_TURN_RIGHT;
                }
            }
            else if (px < 0)
            {
                if (idx == 0)
                {
                    idx += 2;
                    state = Car.ST_TURN_RIGHT;
                }
                else
                {
                    idx--;
                    state = Car.ST_TURN_LEFT;
                }
            }
            // When px is exactly 0, only the current index is written back and no turn starts.
            updateRoadIdx(idx);
        }
    }
}
