/*
 * Drives the player's car in FixedUpdate once StartGame has run. The car goes straight along its
 * forward at LineSpeed plus a fading boost. While a curve is entered and CanMove matches that
 * curve's side, it instead orbits the curve's centre at a rate that grows up to a cap.
 * OnTriggerEnter reacts to track objects by name, and OnCollisionExit adds each track piece's
 * value to CurNub for the ranking. InitProperty has to run first, because it loads the equipped
 * car's stats into the speed fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The player's car: drives along transform.forward; between a curve's "In" and "Out" triggers,
/// holding that curve's side orbits its centre. The camera keeps its offset from the car.
/// </summary>
public class PeopleController : MonoBehaviour
{
    public static PeopleController Self;

    public enum RoundType
    {
        Null,
        Left,
        Right
    }

    /// <summary>
    /// Compared with Round on each fixed step: the orbit runs only while it names the side of the
    /// entered curve.
    /// </summary>
    public RoundType CanMove = RoundType.Null;

    /// <summary>
    /// What each track object is worth in progress; "End" is the finish.
    /// </summary>
    public Dictionary<string, int> CollisionListDic = new Dictionary<string, int>();
    /// <summary>
    /// Progress score: the End value and track-piece values from CollisionListDic are added here;
    /// InitProperty and StartGame set it to zero.
    /// </summary>
    public int CurNub;
    public int CoinNub;
    public bool parswitch;
    /// <summary>
    /// Set by the first End trigger; after that it blocks any further End handling and all
    /// track-piece scoring.
    /// </summary>
    public bool PlayEnding;

    private Rigidbody CurRigBody;
    private Transform CarModel;
    private bool BeginGame;
    private float LineSpeed; //直线速度
    /// <summary>
    /// Boost from a JiaSu pad: it is set to half of LineSpeed and lowered by 5% of LineSpeed on
    /// each fixed step, so LineSpeed 2 gives a boost of 1 that is gone in about 10 steps.
    /// </summary>
    private float AddLineSpeed;
    private float DefaultSpeed; //绕转每步的度数
    private float AfterSpeed;
    private float AroundAddSpeed;
    private float CumulativeSpeed;
    private float TargetCumulativeSpeed;
    private float RotationAngle;
    private float CumulativeOffsetAngle;
    private float TargetCumulativeOffsetAngle;
    private float RotatingAnimationTime;
    private Transform Curve; //当前弯道
    private int Round; //1 左 2 右
    private Vector3 CamOffset;
    private GameObject LastObj;
    private bool isplaying;

    /// <summary>
    /// The save's name; a save without one draws it from the opponents' name table and keeps it.
    /// </summary>
    public string Name
    {
        get
        {
            if (string.IsNullOrEmpty(ConfigManager.CurPlayerConfig.Name))
            {
                // Integer Random.Range excludes its upper bound, so any list index may come up;
                // the name is written into the save, so later reads return the same one.
                ConfigManager.CurPlayerConfig.Name = ConfigManager.CurAiConfig.list[Random.Range(0, ConfigManager.CurAiConfig.list.Count)].name;
            }
            return ConfigManager.CurPlayerConfig.Name;
        }
    }

    public void Awake()
    {
        Self = this;
        CurRigBody = transform.GetComponent<Rigidbody>();
        CarModel = transform.Find("Model");
    }

    /// <summary>
    /// Sets the car up for the equipped car and leaves it hidden at its start slot.
    /// </summary>
    public void InitProperty()
    {
        CarItemConfig car = ConfigManager.ClientCarConfig[ConfigManager.CurPlayerConfig.CarIndex];
        // Counting down keeps the GetChild indexes valid. Unity's Destroy takes effect at the end
        // of the frame, so the old models are still children when the new one is added.
        for (int i = CarModel.childCount - 1; i >= 0; i--)
        {
            Destroy(CarModel.GetChild(i).gameObject);
        }
        GameObject model = Instantiate((GameObject)Resources.Load("CarModel/Model" + car.carid));
        model.transform.SetParent(CarModel);
        model.transform.localPosition = Vector3.zero;
        model.transform.localScale = Vector3.one;

        // Derived as AiController.SetCasePropertyInit does, from the car's own speed.
        LineSpeed = car.speed / 100f;
        // Example: speed 250 gives 2.5, and speed 400 gives 4, which is capped to 3. With
        // LineSpeed 2.5 and wdspeed 80, DefaultSpeed is 2 degrees per step, and wdspeedup 5 makes
        // AroundAddSpeed 0.1.
        if (LineSpeed > 3)
        {
            LineSpeed = 3;
        }
        DefaultSpeed = LineSpeed * (car.wdspeed / 100f);
        AroundAddSpeed = DefaultSpeed * (car.wdspeedup / 100f);
        TargetCumulativeSpeed = car.upper / 100f;
        RotationAngle = car.pianyi;
        TargetCumulativeOffsetAngle = car.pianyisx;
        RotatingAnimationTime = car.huizheng / 100f;
        isplaying = false;

        StopGame();
        gameObject.SetActive(false);
        transform.eulerAngles = Vector3.zero;
        CarModel.eulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(0, 0, 0.855f);
        GameManager.Self.RestCamPos();
        CurNub = 0;
        CoinNub = 0;
        AddLineSpeed = 0;
        PlayEnding = false;
        parswitch = false;
        Curve = null;
        LastObj = null;
        CanMove = RoundType.Null;
    }

    /// <summary>
    /// Slides the car in from 2 units back; the opponents' count of three follows.
    /// </summary>
    public void StartBeginAni()
    {
        gameObject.SetActive(true);
        // The car starts at z 0.855 - 2 = -1.145 and moves linearly to 0.855 in 2 s, one unit per
        // second; AiManager.SetAiStartAni runs when it arrives.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.855f - 2);
        transform.DOLocalMoveZ(0.855f, 2).SetEase(Ease.Linear).OnComplete(AiManager.Self.SetAiStartAni);
    }

    public void StartGame()
    {
        BeginGame = true;
        CurRigBody.useGravity = true;
        CurRigBody.isKinematic = false;
        CurNub = 0;
        CoinNub = 0;
        // The offset is read only here, so the camera must already be in place; every later fixed
        // step keeps it.
        CamOffset = GameManager.Self.PeoPleCamTrans.position - transform.position;
    }

    public void StopGame()
    {
        BeginGame = false;
        CurRigBody.isKinematic = true;
        CurRigBody.useGravity = false;
    }

    void FixedUpdate()
    {
        if (!BeginGame)
        {
            return;
        }
        if (transform.position.y < -3)
        {
            StopGame();
            UiEndLose.Self.SetShow();
            return;
        }
        if (Curve != null && ((Round == 1 && CanMove == RoundType.Left) || (Round == 2 && CanMove == RoundType.Right)))
        {
            // Left orbits Center1 anticlockwise, right Center2 clockwise, facing along the orbit.
            Transform center = Curve.Find(Round == 1 ? "Center1" : "Center2");
            transform.RotateAround(center.position, Vector3.up, Round == 1 ? -AfterSpeed : AfterSpeed);
            // The cross product of the outward radius with up is the tangent. Head is put one unit
            // along it, on opposite sides for the two rounds since they orbit in opposite
            // directions, and LookAt on Head turns the car along its path.
            Vector3 heading = Vector3.Cross(Vector3.Normalize(transform.position - center.position), Vector3.up);
            Transform head = transform.Find("Head");
            head.position = Round == 1 ? transform.position + heading : transform.position - heading;
            transform.LookAt(head);
            // Example: DefaultSpeed 2, AroundAddSpeed 0.1 and a cap of 0.5 turn the car by roughly
            // 2.0, 2.1, 2.2, 2.3 and 2.4 degrees, then 2.5 on every step after that.
            if (CumulativeSpeed < TargetCumulativeSpeed)
            {
                AfterSpeed += AroundAddSpeed;
                CumulativeSpeed += AroundAddSpeed;
            }
            // The body skews a little each step for the drift look.
            if (CumulativeOffsetAngle <= TargetCumulativeOffsetAngle)
            {
                CarModel.eulerAngles = new Vector3(0, CarModel.eulerAngles.y + (Round == 1 ? -RotationAngle : RotationAngle), 0);
                CumulativeOffsetAngle += RotationAngle;
            }
        }
        else
        {
            if (CumulativeOffsetAngle > 0)
            {
                CumulativeOffsetAngle = 0;
                CarModel.DORotate(transform.eulerAngles, RotatingAnimationTime);
            }
            if (AddLineSpeed > 0)
            {
                // The last decrement can leave the boost below zero; the Max on the next line
                // keeps that from slowing the car.
                AddLineSpeed -= LineSpeed * 0.05f;
            }
            // In Unity, Time.deltaTime inside FixedUpdate is the fixed step, so straight speed is
            // in units per second, while the orbit turns by degrees per step.
            transform.position += transform.forward * Time.deltaTime * (LineSpeed + Mathf.Max(AddLineSpeed, 0));
        }
        GameManager.Self.PeoPleCamTrans.position = transform.position + CamOffset;
    }

    private void OnTriggerEnter(Collider collider)
    {
        // The first match wins, in this order; Contains is case-sensitive, so "Coin" does not
        // match "In".
        string name = collider.name;
        if (name.Contains("In"))
        {
            Curve = collider.transform.parent;
            // The text before the first '#' picks the side: "R#2" gives Round 2, and any other
            // prefix gives Round 1. Speed and its accumulated increase restart at every entry.
            Round = Curve.name.Split('#')[0] == "R" ? 2 : 1;
            AfterSpeed = DefaultSpeed;
            CumulativeSpeed = 0;
        }
        else if (name.Contains("Out"))
        {
            Curve = null;
        }
        else if (name.Contains("End"))
        {
            if (PlayEnding)
            {
                return;
            }
            PlayEnding = true;
            // The key is the full collider name. Its value is used and then lowered by 10, so a
            // value of 100 adds 100 now and leaves 90.
            CurNub += CollisionListDic[name];
            CollisionListDic[name] = CollisionListDic[name] - 10;
            UiGame.Self.SetScheduleRanking();
            UiEnding.Self.CurName.Add(Name);
            if (!parswitch)
            {
                parswitch = true;
                foreach (string par in new[] { "Particle/Prefabs/StarParticle", "Particle/Prefabs/Light" })
                {
                    ParticleSystem line = Instantiate((GameObject)Resources.Load(par)).GetComponent<ParticleSystem>();
                    line.transform.parent = collider.transform;
                    line.transform.localPosition = Vector3.zero;
                    line.transform.localScale = Vector3.one;
                    line.Play();
                }
            }
            StopGame();
            // The first finisher's count decides; with PlayEnding set, first or second place wins.
            UiGame.Self.StartNubIe(4, delegate
            {
                // BodyAni runs on SoundHelper, so stopping its coroutines here also ends a box
                // effect part-way through.
                SoundHelper.Self.StopAllCoroutines();
                StopGame();
                AiManager.Self.StopAiRun();
                if (UiGame.Self.GetCurIndex() < 2)
                {
                    UiEnding.Self.SetShow();
                }
                else
                {
                    UiEndLose.Self.SetShow();
                }
            });
        }
        else if (name.Contains("Coin"))
        {
            SoundHelper.Self.PlaySound("getcoin", 2, 1);
            collider.transform.DOMoveY(collider.transform.position.y + 0.8f, 0.3f).onComplete = delegate
            {
                collider.gameObject.SetActive(false);
            };
            CoinNub += 1;
        }
        else if (name.Contains("JiaSu"))
        {
            SoundHelper.Self.PlaySound("speedup", 2, 1);
            // The boost is set, not added: a second pad restarts it at half of LineSpeed instead
            // of stacking.
            AddLineSpeed = LineSpeed / 2;
        }
        else if (name.Contains("Box"))
        {
            collider.gameObject.SetActive(false);
            // The coroutine runs on SoundHelper's component, so deactivating the car does not stop
            // it. Integer Random.Range(0, 3) gives 0, 1 or 2.
            SoundHelper.Self.StartCoroutine(BodyAni(Random.Range(0, 3)));
        }
    }

    /// <summary>
    /// A box's effect: faster for 3 s, or bigger or smaller for 5 s.
    /// </summary>
    IEnumerator BodyAni(int type)
    {
        if (!isplaying)
        {
            isplaying = true;
            if (type == 0)
            {
                float lastline = LineSpeed;
                LineSpeed = LineSpeed * 1.5f;
                yield return new WaitForSeconds(3f);
                LineSpeed = lastline;
            }
            else
            {
                transform.DOScale(type == 1 ? 2.5f : 0.5f, 0.5f);
                yield return new WaitForSeconds(5f);
                transform.DOScale(1, 0.5f);
            }
            isplaying = false;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Each track piece the car leaves adds its value once.
        if (LastObj == collision.gameObject || PlayEnding)
        {
            return;
        }
        // Only repeats in a row are skipped: leaving A, then B, then A again adds A's value twice.
        LastObj = collision.gameObject;
        string n = collision.transform.name;
        if (n != "End" && CollisionListDic.ContainsKey(n))
        {
            CurNub += CollisionListDic[n];
            UiGame.Self.SetScheduleRanking();
        }
    }
}
