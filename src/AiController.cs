/*
 * Drives one AI race car along a track built from trigger colliders: on straights it moves the
 * transform forward each physics step, and "In"/"Out" triggers switch it into and out of orbiting
 * a curve's center point. InitProperty and SetCasePropertyInit set its speeds from the stage and
 * car configs, StartGame turns physics on, and FixedUpdate then picks one of three modes:
 * orbiting, straightening back to the tracked heading with tweens, or straight driving with a
 * decaying boost. The trigger and collision callbacks handle pickups, progress scoring through
 * PeopleController's table and the finish sequence, and they share flags such as NeedCurve,
 * InCurve, BeginAround and RestIng with FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AiController : MonoBehaviour
{
    private bool InCurve; //是否在拐弯

    private Transform Center; //拐弯的转折点

    /// <summary>
    /// Yaw in whole degrees the car should face on straights. Each curve adds or subtracts its
    /// angle, and the result is kept between -359 and 359 with its sign preserved.
    /// </summary>
    int CurTrueOrientation;//当前朝向

    /// <summary>
    /// Orbit step in degrees per FixedUpdate. It is positive for "R" curves and negative otherwise,
    /// and it grows by AroundAddSpeed during a curve.
    /// </summary>
    private float AfterSpeed;//当前的速度

    private float DefaultSpeed;//默认速度

    private float LineSpeed; //直线速度
    private float RotatingAnimationTime; //每个角多少时间
    private bool BeginGame; //是否在游戏开始状态
    private Rigidbody CurRigBody;
    private bool BeginAround; //是否开始绕转
    bool RestIng;

    public string AiName = string.Empty;
    private float AroundAddSpeed; //绕转增加的速度

    private float CumulativeSpeed; //已经增加的速度
    private float TargetCumulativeSpeed;//目标速度增加的总和

    private float RotationAngle; //每次微调的距离度数
    private float TargetCumulativeOffsetAngle;
    private float CumulativeOffsetAngle; //每次微调度数总和
    private int Round; //哪个方向绕转
    private Transform CarModel;

    /// <summary>
    /// Newest-first trail of up to 50 recent positions, filled by UpdateLine.
    /// </summary>
    List<Vector3> poslist = new List<Vector3>();

    /// <summary>
    /// Extra forward speed on top of LineSpeed, from a JiaSu pickup or a long drift. FixedUpdate
    /// decays it to zero.
    /// </summary>
    public float AddLineSpeed;
    /// <summary>
    /// Seconds spent orbiting in the current curve. More than 0.3 earns a boost once the curve
    /// ends.
    /// </summary>
    private float movetime;
    public void Awake()
    {
        this.CurRigBody = this.transform.GetComponent<Rigidbody>();
        CarModel = transform.Find("Model");
        GameObject child = new GameObject();
        child.transform.parent = this.transform;
    }

    Vector3 LastPeoVct = Vector3.zero;
    bool BeginIe;
    bool OutLine;
  
    public int CurNub;
    public int CoinNub;
    public int Rank; //车辆配置序号

    bool HitEnding;
    GameObject LastObj;

    private void OnCollisionExit(Collision collision)
    {
        string n = collision.transform.name;

        // Leaving the same object twice in a row counts only once. The object is remembered before
        // any scoring check runs.
        if(LastObj == collision.gameObject)
        {
            return;
        }else
        {
            LastObj = collision.gameObject;
           
        }
        // Pieces listed in PeopleController's table add their value to CurNub, the progress score
        // used for ranking. Nothing is added after the finish or for the piece named End.
        if (PeopleController.Self.CollisionListDic.ContainsKey(n))
        {
            if(HitEnding)
            {
                return;
            }
            if(n != "End")
            {
                CurNub += PeopleController.Self.CollisionListDic[n];
                UiGame.Self.SetScheduleRanking();
            }
           
        }

       
    }
   public  void InitProperty(int CarIndex,int CaseIndex,int posindex)
    {
        this.gameObject.SetActive(false);
        CumulativeSpeed = 0;
        CumulativeOffsetAngle = 0f;
        transform.eulerAngles = Vector3.zero;
        isplaying = false;
        HitEnding = false;
        Rank = CarIndex;
        transform.localScale = Vector3.one;
        // Slots 0-4 are fixed start-grid spots: two in the front row at z 0.855 and three behind
        // at 0.48. Any other index keeps the current position.
        if(posindex == 0)
        {
            transform.localPosition = new Vector3(-0.218f, 0, 0.855f);
        }else if (posindex == 1)
        {
            transform.localPosition = new Vector3(0.218f, 0, 0.855f);
        }else if (posindex == 2)
        {
            transform.localPosition = new Vector3(0, 0, 0.48f);
        }else if (posindex == 3)
        {
            transform.localPosition = new Vector3(-0.218f,0, 0.48f);
        }else if (posindex == 4)
        {
            transform.localPosition = new Vector3(0.218f, 0, 0.48f);
        }
        // endposz is the grid z that StartBeginAni slides back to, so InitProperty must run before
        // it.
        endposz = transform.localPosition.z;
        LastPeoVct = transform.position;
        SetCasePropertyInit(CaseIndex, CarIndex);
    }

    public void StopGame()
    {
        BeginGame = false;
        CurRigBody.isKinematic = true;
        CurRigBody.useGravity = false;
        if (this.WheelSpeedPar != null)
        {
            this.WheelSpeedPar.gameObject.SetActive(false);
        }
        if (this.WheelLinePar != null)
        {
            this.WheelLinePar.gameObject.SetActive(false);
        }
        if (this.SpeedUpPar != null)
        {
            this.SpeedUpPar.gameObject.SetActive(false);
        }
    }
    public void StartGame()
    {
        BeginGame = true;
        CurRigBody.useGravity = true;
        CurTrueOrientation = 0;
        CurRigBody.isKinematic = false;
        CurNub = 0;
        CoinNub = 0;
    }
    public void StartBeginAni()
    {
        this.gameObject.SetActive(true);
        // Pulls the car 2 units back, then tweens it forward to the grid over 2 seconds at
        // constant speed.
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z - 2);
        this.transform.DOLocalMoveZ(this.endposz, 2).SetEase(Ease.Linear);
    }
    /// <summary>
    /// 设置关卡数据
    /// </summary>
    public void SetCasePropertyInit(int CaseIndex, int CarIndex)
    {
        // A stage entry whose id equals CaseIndex must exist; the first match is used.
        MapPropertyItem ClientCorresRestMap = null;
        for (int i = 0; i < ConfigManager.ClientCorresResList.list.Length; i++)
        {
            if (ConfigManager.ClientCorresResList.list[i].id == CaseIndex)
            {
                ClientCorresRestMap = ConfigManager.ClientCorresResList.list[i];
                break;
            }
        }

        CarItemConfig CarItemTemp = ConfigManager.ClientCarConfig[CarIndex];
        // aispeed holds base#min#max. LineSpeed = base / 200 * a random integer in [min, max) /
        // 100, capped at 3. Example: "400#80#120" with a roll of 100 gives 400 / 200 = 2, then 2 *
        // 100 / 100 = 2.
        string[] speedtemp = ClientCorresRestMap.aispeed.Split('#');
        LineSpeed = float.Parse(speedtemp[0]) / 200 * UnityEngine.Random.Range(int.Parse(speedtemp[1]), int.Parse(speedtemp[2])) / 100;
        if (LineSpeed > 3)
        {
            LineSpeed = 3;
        }
        // Orbit rates are degrees per physics step, derived from LineSpeed. With LineSpeed 2 and
        // wdspeed 150, DefaultSpeed is 3; a wdspeedup of 10 then gives AroundAddSpeed 0.3.
        DefaultSpeed = LineSpeed*(CarItemTemp.wdspeed / 100f); //直线速度*倍率
        AfterSpeed = DefaultSpeed;
        RotatingAnimationTime = CarItemTemp.huizheng/100f;
        AroundAddSpeed = DefaultSpeed * (CarItemTemp.wdspeedup / 100f);
        RotationAngle = CarItemTemp.pianyi;
        // These two are totals that FixedUpdate compares its cumulative counters against during a
        // curve.
        TargetCumulativeSpeed = CarItemTemp.upper / 100f;
        TargetCumulativeOffsetAngle = CarItemTemp.pianyisx;
    }

    private void OnTriggerEnter(Collider collider)
    {
        string name = collider.name;
        // Names are matched by substring in this order, so the first matching branch wins.
        if (name.Contains("In"))
        {
            // Entering a curve cancels any straightening still in progress. Tweens are killed,
            // this behaviour's coroutines stop, and both car and model snap to the previous
            // heading before it is updated. BodyAni keeps running because it was started on
            // SoundHelper.
            resttween1.Kill(false);
            resttween2.Kill(false);
            resttween3.Kill(false);
            RestIng = false;
            RestModelEular = false;
            StopAllCoroutines();
            this.transform.eulerAngles = new Vector3(0, CurTrueOrientation, 0);
            CarModel.eulerAngles = new Vector3(0, CurTrueOrientation, 0);
            BeginAround = false;
            CumulativeSpeed = 0;
            CumulativeOffsetAngle = 0;
            InCurve = true;
            Transform curve = collider.transform.parent;
            // The parent curve's name is side#angle. "R" orbits Center2 with a positive step; any
            // other side orbits Center1 with a negative step. Example: heading 270 plus an R#90
            // curve gives 360, stored as 0.
            string[] direction = curve.name.Split('#');
            if (direction[0] == "R")
            {
                Round = 2;
                Center = curve.Find("Center2");
                CurTrueOrientation += int.Parse(direction[1]);
                if(CurTrueOrientation > 0)
                {
                    CurTrueOrientation = CurTrueOrientation % 360;
                }else
                {
                    // Negative totals keep their sign: -270 minus 90 gives -360, stored as 0, and
                    // -450 would be stored as -90.
                    CurTrueOrientation = Mathf.Abs(CurTrueOrientation) % 360 * -1;
                }
                if(DefaultSpeed < 0)
                {
                    DefaultSpeed = DefaultSpeed * -1;
                }
            }
            else
            {
                Center = curve.Find("Center1");
                Round = 1;
                CurTrueOrientation -= int.Parse(direction[1]);
                if (CurTrueOrientation > 0)
                {
                    CurTrueOrientation = CurTrueOrientation % 360;
                }
                else
                {
                    CurTrueOrientation = Mathf.Abs(CurTrueOrientation) % 360 * -1;
                }
                if(DefaultSpeed > 0)
                {
                    DefaultSpeed = DefaultSpeed * -1;
                }
               
            }
            AfterSpeed = DefaultSpeed;
            // A car already within 1.2 of the center starts orbiting after 0.35 seconds; a farther
            // car starts at once. Until NeedCurve is set, FixedUpdate keeps driving straight.
            float distance = Vector3.Distance(this.transform.position, Center.transform.position);
            if (distance < 1.2f)
            {
                this.StartCoroutine(WaitRestAround(true,0.35f));
            }else
            {
                NeedCurve = true;
            }
          
        }
        else if (name.Contains("Out"))
        {
            // A car leaving more than 2 from the center keeps orbiting 0.3 seconds longer before
            // the curve is cancelled. Otherwise, or when no center is set, the curve ends at once.
            if(Center != null)
            {
                float distance = Vector3.Distance(this.transform.position, Center.transform.position);
                if(distance > 2f)
                {
                    
                    this.StartCoroutine(WaitRestAround(false,0.3f));
                }
                else
                {
                    NeedCurve = false;
                    CancelCurve(name);
                }
            }else
            {
                NeedCurve = false;
                CancelCurve(name);
            }
            
        }
        else if (name.Contains("End"))
        {
            // The finish adds its table value to CurNub, then lowers that value by 10, so each
            // later crossing handled here earns less: 100, then 90, then 80.
            CurNub += PeopleController.Self.CollisionListDic[name];
            PeopleController.Self.CollisionListDic[name] = PeopleController.Self.CollisionListDic[name] -10;
            UiGame.Self.SetScheduleRanking();
            // Names are appended to UiEnding's list in crossing order.
            UiEnding.Self.CurName.Add(this.AiName);
           
          
            // parswitch makes the finish particles spawn only for the first car to arrive, whether
            // AI or player.
            if(!PeopleController.Self.parswitch)
            {
                PeopleController.Self.parswitch = true;
                ParticleSystem line = GameObject.Instantiate((GameObject)Resources.Load("Particle/Prefabs/StarParticle")).GetComponent<ParticleSystem>();
                line.transform.parent = collider.transform;
                line.transform.localPosition = Vector3.zero;
                line.transform.localScale = Vector3.one;
                line.Play();
                ParticleSystem shutxian = GameObject.Instantiate((GameObject)Resources.Load("Particle/Prefabs/Light")).GetComponent<ParticleSystem>();
                shutxian.transform.parent = collider.transform;
                shutxian.transform.localPosition = Vector3.zero;
                shutxian.transform.localScale = Vector3.one;
                shutxian.Play();
            }
            // HitEnding stops OnCollisionExit from adding progress after the finish.
            HitEnding = true;
            StartCoroutine(StopAni());
            // When StartNubIe(4, ...) runs the callback, every racer is stopped. UiEnding is shown
            // if PeopleController.PlayEnding is set and UiGame.GetCurIndex() is below 2; otherwise
            // UiEndLose is shown.
            UiGame.Self.StartNubIe(4, delegate
            {
                SoundHelper.Self.StopAllCoroutines();
                StopGame();
                PeopleController.Self.StopGame();
                AiManager.Self.StopAiRun();
                if(PeopleController.Self.PlayEnding)
                {

                    if (UiGame.Self.GetCurIndex() < 2)
                    {

                        UiEnding.Self.SetShow();
                    }
                    else
                    {
                        UiEndLose.Self.SetShow();
                    }
                }
                else
                {
                    UiEndLose.Self.SetShow();
                }
            })    ;
        }
        else if (name.Contains("Coin"))
        {
           
            SoundHelper.Self.PlaySound("getcoin", 2, 1);
            // The coin spins once while rising in three chained steps, then it is hidden. Each
            // step starts from wherever the coin is at that moment: 0.8 up, then 0.25, then 3.
            collider.transform.DORotate(new Vector3(0, 360, 0), 0.7f, RotateMode.FastBeyond360);
            collider.transform.DOMoveY(collider.transform.position.y + 0.8f, 0.3f).onComplete = delegate
            {
                collider.transform.DOMoveY(collider.transform.position.y + 0.25f, 0.2f).onComplete = delegate
                {
                    collider.transform.DOMoveY(collider.transform.position.y + 3, 0.2f).onComplete = delegate
                    {
                        collider.gameObject.SetActive(false);
                    };
                };
            };
            CoinNub += 1;
        }
        else if (name.Contains("JiaSu"))
        {
            SoundHelper.Self.PlaySound("speedup", 2, 1);
            // This sets the boost rather than adding to it: half of LineSpeed. FixedUpdate decays
            // it while the car is not orbiting.
            AddLineSpeed = LineSpeed / 2;
        }
        else if (name.Contains("Box"))
        {
            collider.gameObject.SetActive(false);
            // Random.Range with int arguments excludes the upper bound, so type is 0, 1 or 2.
            int type = Random.Range(0, 3);
            SoundHelper.Self.StartCoroutine(BodyAni(type));

            
        }
       
    }
    float lastline;
    bool isplaying;
    /// <summary>
    /// While one effect runs, isplaying makes later box effects do nothing. Type 0 multiplies
    /// LineSpeed by 1.5 for 3 seconds, then restores the saved value. Types 1 and 2 scale the car
    /// to 2.5 or 0.5 for 5 seconds, then tween it back to 1.
    /// </summary>
    IEnumerator BodyAni(int type)
    {
        if(!isplaying)
        {
            isplaying = true;
            if (type == 0)
            {
                lastline = LineSpeed;
                SoundHelper.Self.PlaySound("speedup", 2, 1);
                LineSpeed = LineSpeed * 1.5f;
                yield return new WaitForSeconds(3f);
                LineSpeed = lastline;
                lastline = 0;
            }
            else if (type == 1)
            {
                this.transform.DOScale(2.5f,0.5f);
                yield return new WaitForSeconds(5f);
                this.transform.DOScale(1, 0.5f);
            }
            else if (type == 2)
            {
                this.transform.DOScale(0.5f, 0.5f);
                yield return new WaitForSeconds(5f);
                this.transform.DOScale(1, 0.5f);
            }
            isplaying = false;
        }
       
       
        
    }

    /// <summary>
    /// Applies a delayed NeedCurve value; a false value also ends the curve.
    /// </summary>
    IEnumerator WaitRestAround(bool needcurve,float time)
    {
        yield return new WaitForSeconds(time);
        NeedCurve = needcurve;
        if(!needcurve)
        {
            CancelCurve(this.name);
        }
    }
    /// <summary>
    /// 结束动画
    /// </summary>
    IEnumerator StopAni()
    {
        // Physics stays on and speed drops to 0.7. The model turns 5 degrees every 0.05 seconds
        // for 15 steps, 75 degrees over about 0.75 seconds, before StopGame freezes the car.
        this.CurRigBody.isKinematic = false;
        LineSpeed = 0.7f;

        int nub = 0;
        while(nub < 15)
        {
            CarModel.eulerAngles = new Vector3(CarModel.eulerAngles.x, CarModel.eulerAngles.y + 5,CarModel.eulerAngles.z);
            nub += 1;
            yield return new WaitForSeconds(0.05f);
        }

       
        StopGame();
       
        yield return new WaitForSeconds(0.5f);
        
    }
    /// <summary>
    /// 取消拐弯
    /// </summary>
    public void CancelCurve(string name)
    { 
        // Clearing Center also makes a later Out trigger end the curve at once.
        InCurve = false;
        Center = null;
    }

    /// <summary>
    /// Holds onRelease back until the left mouse button is released.
    /// </summary>
    public IEnumerator RestInCurSwitch(System.Action onRelease)
    {
        // BeginIe stays true while the callback is held back. Each check of the button waits one
        // frame.
        BeginIe = true;
        while (Input.GetMouseButton(0))
        {
            yield return 1;
        }
        onRelease();
        BeginIe = false;
    }
    public void UpdateCamRotate()
    {
     
    }
   void UpdateLine()
    {
        // Keeps at most 50 entries. When the list is full, the oldest (last) entry is dropped
        // before the newest is put at index 0, 0.05 above the car.
        if(poslist.Count >= 50)
        {
            poslist.RemoveAt(poslist.Count - 1);
        }
        poslist.Insert(0, new Vector3(transform.position.x, transform.position.y + 0.05f, transform.position.z));
    }
    void GoLine()
    {
        
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the car moves LineSpeed +
        // AddLineSpeed units per second along its forward axis.
        this.transform.position += this.transform.forward * Time.deltaTime * (LineSpeed + AddLineSpeed);
    }

    void FixedUpdate()
    {
        // Nothing moves until StartGame, and falling below y -3 stops the car.
        if (!BeginGame)
        {
            return;
        }
        if(this.transform.position.y < -3)
        {
          
            StopGame();
            
            return;
        }

        if (NeedCurve)
        {
            // NeedCurve can be true with no active curve, for example when a delayed
            // WaitRestAround(true) lands after an Out trigger has already cancelled the curve. In
            // that case the orbit step's sign is restored for the last direction, boost and drift
            // time are cleared, and the car drives straight.
            if(!InCurve)
            {
                if (Round == 2)
                {
                    if(DefaultSpeed < 0)
                    {
                        DefaultSpeed = DefaultSpeed * -1;
                    }
                }else if (Round == 1)
                {
                    if(DefaultSpeed > 0)
                    {
                        DefaultSpeed = DefaultSpeed * -1;
                    }
                }
                AfterSpeed = DefaultSpeed;
                AddLineSpeed = 0;
                movetime = 0;
                GoLine();
                return;
            }
            else
            {
                // Orbiting: movetime accumulates, drift particles show, and BeginAround records
                // that a straightening is due once the curve ends.
                movetime = movetime + Time.deltaTime;
                SetPar(2);
                BeginAround = true;

                float speedv = AfterSpeed;
                float speedaddv = AroundAddSpeed;

                float distance = Vector3.Distance(this.transform.position, Center.transform.position);
           
                // Distance to Center scales this step's orbit and ramp. Between 1.1 and 1.5 it is
                // unchanged; at 1.6 or more it is multiplied by 0.8. Any other distance (1.1 or
                // less, or from 1.5 up to 1.6) multiplies it by 1.1.
                if (distance < 1.5f && distance >1.1f)
                {
                    speedv = speedv * 1;
                    speedaddv = speedaddv * 1;
                }
                else if (distance >= 1.6f)
                {
                    speedv = speedv * 0.8f;
                    speedaddv = speedaddv * 0.8f;
                }
                else
                {
                    speedv = speedv * 1.1f;
                    speedaddv = speedaddv * 1.1f;
                }

                // Orbits Center by speedv degrees around the vertical axis, then aims the car
                // along the tangent. The tangent is the cross product of the outward direction and
                // up; the child named Head is placed one unit along it, flipped for Round 2, and
                // the car looks at Head.
                transform.RotateAround(Center.position, new Vector3(0, 10, 0), speedv);
                Vector3 heading = Vector3.Cross(Vector3.Normalize(this.transform.position - Center.position), new Vector3(0, 1, 0));
                Transform headTrans = this.transform.Find("Head");
                if (Round == 1)
                {
                    headTrans.position = this.transform.position + heading;
                }
                else
                {
                    headTrans.position = this.transform.position - heading;
                }
                this.transform.LookAt(headTrans);
                // Tilts the model by RotationAngle each step while the running total is at most
                // the target, so it can overshoot by one step: angle 2 and target 10 give six
                // steps, 12 degrees. RestModelEular marks that the model needs straightening too.
                if (CumulativeOffsetAngle <= TargetCumulativeOffsetAngle)
                {
                    RestModelEular = true;
                    if (Round == 1)
                    {
                        CarModel.eulerAngles = new Vector3(CarModel.eulerAngles.x, CarModel.eulerAngles.y - RotationAngle, CarModel.eulerAngles.z);
                    }
                    else
                    {
                        CarModel.eulerAngles = new Vector3(CarModel.eulerAngles.x, CarModel.eulerAngles.y + RotationAngle, CarModel.eulerAngles.z);
                    }
                    
                    CumulativeOffsetAngle = CumulativeOffsetAngle + Mathf.Abs(RotationAngle);
                }

                // Grows the orbit step away from zero by speedaddv each step while the count,
                // measured in unscaled AroundAddSpeed, is below the target. Example: 0.3 per step
                // against a target of 1.0 gives four increases.
                if (CumulativeSpeed < TargetCumulativeSpeed)
                {
                    if (Round == 1)
                    {
                        AfterSpeed = AfterSpeed - speedaddv;
                    }
                    else
                    {
                        AfterSpeed = AfterSpeed + speedaddv;
                    }

                    CumulativeSpeed = CumulativeSpeed + Mathf.Abs(AroundAddSpeed);
                }
            }
        }
        else
        {
            // A curve orbited for more than 0.3 seconds earns a boost of half LineSpeed that
            // shrinks by 5% of LineSpeed each step. LineSpeed 2 starts it at 1 and removes 0.1 per
            // step, about 10 steps. Shorter curves only reset movetime.
            if(movetime > 0.3f)
            {
                SetPar(1);
                if (AddLineSpeed == 0)
                {
                    AddLineSpeed = LineSpeed / 2;
                }
                AddLineSpeed = AddLineSpeed - LineSpeed * 0.05f;
                if(AddLineSpeed <= 0)
                {
                    movetime = 0;
                    AddLineSpeed = 0;
                }
            }else
            {
                movetime = 0;
            }
            // Boosts that don't come from a curve, such as a JiaSu pickup, decay the same way once
            // movetime is zero.
            if(movetime == 0 && AddLineSpeed != 0)
            {
                SetPar(1);
                AddLineSpeed = AddLineSpeed - LineSpeed * 0.05f;
                if(AddLineSpeed <= 0)
                {
                    AddLineSpeed = 0;
                }
            }
            // After the first curve creates the drift particles, straight driving swaps them for
            // the wheel-line particles.
            if(WheelSpeedPar != null)
            {
                WheelSpeedPar.gameObject.SetActive(false);
                SetPar(3);
            }
            
            // Still being InCurve here means orbiting has not started yet, so the car keeps going
            // straight.
            if (InCurve)
            {
                GoLine();
            }
            else if (BeginAround)
            {
                // Straightening after a curve starts once, guarded by RestIng. The body turns to
                // 10 degrees short of CurTrueOrientation over RotatingAnimationTime minus 0.15
                // seconds, then covers the last 0.15 seconds to the exact heading, so the pair
                // lasts RotatingAnimationTime. Heading 90 goes to 80 then 90; 0 or a negative
                // heading goes to heading + 10 first. The car keeps moving forward meanwhile.
                if (!RestIng)
                {
                    RestIng = true;

                    int nearHeading = 0;
                    if (CurTrueOrientation > 0)
                    {
                        nearHeading = CurTrueOrientation - 10;
                    }
                    else
                    {
                        nearHeading = CurTrueOrientation + 10;
                    }

                    resttween1 = transform.DORotate(new Vector3(0, nearHeading, 0), RotatingAnimationTime - 0.15f, RotateMode.Fast).OnComplete(delegate
                    {
                    // When the second turn finishes, BeginAround clears at once and RestIng clears
                    // 0.1 seconds later through RestSwitch.
                    resttween2 =    transform.DORotate(new Vector3(0, CurTrueOrientation, 0), 0.15f, RotateMode.Fast).OnComplete(delegate
                        {
                            StartCoroutine(RestSwitch());
                            BeginAround = false;
                        });
                    });
                    // A tilted model gets the same two-step turn, and the orbit step is reset to
                    // DefaultSpeed for the next curve.
                    if(RestModelEular)
                    {
                        RestModelEular = false;
                        resttween3 = CarModel.DORotate(new Vector3(0, nearHeading, 0), RotatingAnimationTime - 0.15f, RotateMode.Fast).OnComplete(delegate
                        {
                            resttween3 = CarModel.DORotate(new Vector3(0, CurTrueOrientation, 0), 0.15f, RotateMode.Fast);
                        });
                        AfterSpeed = DefaultSpeed;
                    }
                    
                    GoLine();
                }
                else
                {
                    GoLine();
                }
            }
            else
            {
                GoLine();
            }
           
        }
    }
    /// <summary>
    /// Kept so that an In trigger can kill straightening tweens that are still running.
    /// </summary>
    DG.Tweening.Tween resttween1;
    DG.Tweening.Tween resttween2;
    DG.Tweening.Tween resttween3;
    ParticleSystem SpeedUpPar;
    ParticleSystem WheelSpeedPar;
    ParticleSystem WheelLinePar;
    bool RestModelEular;
    float endposz;
    /// <summary>
    /// Each effect is loaded from Resources on first use and parented to the car. Type 1 plays the
    /// speed-up trail facing backwards, type 2 shows the drift particles and hides the wheel-line
    /// ones, and type 3 does the reverse.
    /// </summary>
    public  void SetPar(int type)
    {
        if (type == 1)
        {
            if (this.SpeedUpPar == null)
            {
                this.SpeedUpPar = GameObject.Instantiate((GameObject)Resources.Load("Particle/Prefabs/SpeedUp")).GetComponent<ParticleSystem>();
                this.SpeedUpPar.transform.parent = this.transform;
                this.SpeedUpPar.transform.localPosition = new Vector3(0, 0, -0.1f);
                this.SpeedUpPar.transform.localScale = new Vector3(0.18f, 0.5f, 1f);
                this.SpeedUpPar.gameObject.SetActive(true);
            }
            if (!this.SpeedUpPar.isPlaying)
            {
                this.SpeedUpPar.gameObject.SetActive(true);
                this.SpeedUpPar.transform.eulerAngles = new Vector3(0, this.transform.eulerAngles.y + 180, 0);
                this.SpeedUpPar.Play();
            }
        }
        else if(type == 2)
        {
            if(WheelSpeedPar == null)
            {
                this.WheelSpeedPar = GameObject.Instantiate((GameObject)Resources.Load("Particle/Prefabs/Dritf1")).GetComponent<ParticleSystem>();
                this.WheelSpeedPar.transform.parent = this.transform;
                this.WheelSpeedPar.transform.localPosition = new Vector3(0, 0, 0);
                this.WheelSpeedPar.transform.localScale = Vector3.one;
            }
            else
            {
                WheelSpeedPar.gameObject.SetActive(true);
            }
            
            if(WheelLinePar != null)
            {
                WheelLinePar.gameObject.SetActive(false);
            }

        }else if (type == 3)
        {
            if (WheelLinePar == null)
            {
                this.WheelLinePar = GameObject.Instantiate((GameObject)Resources.Load("Particle/Prefabs/Dritf0")).GetComponent<ParticleSystem>();
                this.WheelLinePar.transform.parent = this.transform;
                this.WheelLinePar.transform.localPosition = new Vector3(0, 0, 0);
                this.WheelLinePar.transform.localScale = Vector3.one;
            }
            else
            {
                WheelLinePar.gameObject.SetActive(true);
            }
            if (WheelSpeedPar != null)
            {
                WheelSpeedPar.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator RestSwitch()
    {
        // The 0.1-second wait keeps RestIng set briefly after straightening finishes.
        yield return new WaitForSeconds(0.1f);
        RestIng = false;
    }
    /// <summary>
    /// Set by the In and Out triggers, directly or through WaitRestAround. FixedUpdate orbits only
    /// while both this and InCurve are true.
    /// </summary>
    bool NeedCurve;
}
