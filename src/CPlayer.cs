/*
 * Drives one plane in the arena, either the local player (ESelf) or an AI plane (EOther):
 * movement, automatic fire, skill launches, pickups, damage, death and respawn. Init must run
 * before the first frame, because Update and the repeating timers started in Start use the
 * StatAttribute and SkillMange objects it creates. Each frame, Update moves the plane (joystick
 * steering for the player, random turns and ramming for AI), advances the skill manager and
 * applies any knockback, while repeating invokes fire bullets, heal and, for AI, pick targets.
 * Trigger contacts are routed by tag into damage handlers that end in OnDeath, which hides the
 * plane, drops experience and schedules a respawn that costs a life. Shield, slow, magnet and
 * hit-flash are timed states held in flags that Invoke callbacks clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPlayer : MonoBehaviour
{
    /// <summary>
    /// Display name passed to Init; the GameObject itself is renamed to the oid, not to this name.
    /// </summary>
    public string m_name;
    // Player type
    public int playerType;
    // Object Identifier
    public int m_oid;
    // The Object
    public GameObject obj;

    public Rigidbody2D rigid;
    // Plane data
    private PlaneData planeData;

    // Property
    public StatAttribute statAttribute;

    // Skill 
    public SkillMange skillManage;

    /// <summary>
    /// Oid of the AI's current target; 0 means no target, and GetPlayerData(0) is expected to
    /// return null in LookingTargets.
    /// </summary>
    public int targerOid = 0;

    /// <summary>
    /// Cached in Init; methods that use it before Init would find it unset.
    /// </summary>
    private Transform myTransform;

    // Magnet
    public bool isDistance;
    public float distanceTime;
    /// <summary>
    /// Pickup reach: 10 normally, raised to 20 while the magnet is active.
    /// </summary>
    public float m_distance = 10;
    public GameObject magnet;

    /// <summary>
    /// Shield visual, the child named "Shield"; it is shown and hidden together with isInvincible.
    /// </summary>
    private GameObject invincibleObj;
    private bool isInvincible;
    private float invIncibleTime;

    // Life

    private int life = 3;

    // Bounced?
    private bool isMutex;
    /// <summary>
    /// Seconds of knockback left; OnMutex counts it down each frame from the 0.3 set by StartMutex.
    /// </summary>
    private float mutexTime;
    /// <summary>
    /// Knockback vector, applied at one tenth per frame; it is not normalized, so a longer
    /// separation pushes harder.
    /// </summary>
    private Vector3 mutexV3;

    private BoxCollider2D box;

    // Reduction of weight
    public bool isReductionHp;

    /// <summary>
    /// Where the plane died, saved before it is parked far away, so a plane that collides with it
    /// can still be pushed away from a sensible point.
    /// </summary>
    private Vector3 deathPos;
    //AutomaticHp
    private float automaticResurrectionTime = 0;

    // Speed
    private float speedUp = 1;

    /// <summary>
    /// Speed and turn multiplier: 1 normally, 0.5 while slowed by a ray; speedUp is 1 or 2.5 in the
    /// same way.
    /// </summary>
    private float slowDown = 1;

    /// <summary>
    /// True while a ray slow is active; OnSlowSpeed only undoes the slow if this is still set.
    /// </summary>
    private bool isSlow;
    private float slowTime;

    // Launch position points
    private Transform launchPos1;
    private Transform launchPos2;
    private Transform launchPos3;

    /// <summary>
    /// Skill launches requested through SendSkill; GetHitChance divides hitCount by it.
    /// </summary>
    public float sendPropsCount = 0;
    public float hitCount = 0;

    private bool isColor;

    /// <summary>
    /// Sign of the z axis the player's aim marker orbits around, set by MoveDirection.
    /// </summary>
    private int y;

    /// <summary>
    /// AI turn direction, +1 or -1, used as the rotation axis sign in AIMove.
    /// </summary>
    private float randomY;

    private bool isMove = false;
    /// <summary>
    /// When true, AIMove keeps turning the AI plane by randomY each frame.
    /// </summary>
    public bool isTurn;

    // Is the side point clicked
    public bool mainIsTurn;

    /// <summary>
    /// Euler target for the camera rocker; JoystickAngle fills it and MainPlayerMove lerps toward
    /// it.
    /// </summary>
    private Vector3 angle = new Vector3();

    private Vector3 Vpos;
   
    /// <summary>
    /// Pivot the aim marker orbits around when the player turns.
    /// </summary>
    public Transform tagPos;

    /// <summary>
    /// Aim marker that missiles and rays launch from; Init reparents it under the camera rocker,
    /// and the player's body slerps toward its rotation.
    /// </summary>
    public Transform roateObj;


    private Quaternion rotate = Quaternion.identity;

    private SpriteRenderer modelsPic;

    private Transform effectPos;

    /// <summary>
    /// Heading an AI plane lerps toward while ramming, computed by GetRotationAngle in
    /// CollisionPlane.
    /// </summary>
    private Vector3 angleV3 = new Vector3();

    /// <summary>
    /// True while an AI plane is ramming its target; it disables random turning in AIMove.
    /// </summary>
    private bool isOnCollision = false;

    /// <summary>
    /// Per-plane audio source; its volume is set once in Init from Main.isPlayVoice.
    /// </summary>
    private AudioSource m_audioSource;


    public void Init( int oid, PlaneData data, int type, PlandCurLv CplandCurLv,string strName)
    {
        m_oid = oid;

        planeData = data;

        myTransform = transform;

        modelsPic = myTransform.GetComponent<SpriteRenderer >();

        box = myTransform.GetComponent<BoxCollider2D>();

        rigid = myTransform.GetComponent<Rigidbody2D>();

        // Needs planeData and modelsPic, both assigned just above.
        RefreshModels();

        myTransform.position = Main.scenarioManage.GetRandomPos();

        playerType = type;

        skillManage = new SkillMange();

        statAttribute = new StatAttribute();
        // Stats come from the current level data: life, speed, turn rate, bullet and missile
        // attack, and missile speed.
        statAttribute.Init(
            CplandCurLv.GetAttribute(EAttribute.ELife),
            CplandCurLv.GetAttribute(EAttribute.ESpeed),
            CplandCurLv.GetAttribute(EAttribute.ETurn),
            CplandCurLv.GetAttribute(EAttribute.EBulletAttack),
            CplandCurLv.GetAttribute(EAttribute.EMissileAttack),
            CplandCurLv.GetAttribute(EAttribute.EMissileSpeed),
            type,
            transform);

        launchPos1 = myTransform.Find("launchPos1");
        launchPos2 = myTransform.Find("launchPos2");
        launchPos3 = myTransform.Find("launchPos3");
        effectPos = myTransform.Find("effectPos");

        // Find returns null for a missing child, so a prefab without "magnet" or "Shield" throws
        // here.
        magnet = (myTransform.Find("magnet")).gameObject;
        invincibleObj = (myTransform.Find("Shield")).gameObject;

        isMove = true;

        // The aim marker is moved under the camera rocker and placed 8 units ahead, so joystick
        // rotation of the rocker also swings the aim.
        if (roateObj != null)
        {
            roateObj.parent = Main.cameraMove.parentRocker;
            roateObj.localPosition = new Vector3(0, 8, 0);
        }
        m_name = strName;
        gameObject.name = oid.ToString();
        obj = this.gameObject;

        life = 3;

        // OnResurrection spends a life through ReductionLife, so life is set back to 3 right after
        // it to make the first spawn free.
        OnResurrection();
        life = 3;
        m_audioSource = GetComponent<AudioSource>();
        if (Main.isPlayVoice)
        {
            m_audioSource.volume = 1;
        }
        else
        {
            m_audioSource.volume = 0;
        }
    }

    public void Clear()
    {
        planeData = null;
        statAttribute = null;
        skillManage = null;
        GameObject.Destroy(gameObject);
    }

    void Start()
    {
        // Only AI planes wander and hunt; the targeting timer starts after a random 1 to 4
        // seconds, so AI planes do not all fire on the same frame.
        if (playerType.Equals((int)EPlayer.EOther))
        {
            InvokeRepeating("RandomMovePos", 0, 3.0f);

            int time = Random.Range(1, 5);
            InvokeRepeating("LookingTargets", time, 3.0f);
        }
         // Every plane fires bullets and heals once a second; both callbacks skip while paused or
         // dead.
         InvokeRepeating("SendBullet", 0, 1.0f);
        
        InvokeRepeating("AutomaticHp", 0, 1.0f);
        
    }

    void Update()
    {
        // While paused nothing moves, skill timers do not advance, and knockback is frozen.
        if (Main.isSuspended)
        {
            return;
        }
        OnMove();

        // Skill cooldowns advance only here, so they stop while paused.
        skillManage.Update();

        OnMutex();
    }
    
    // Open the magnet
    public void StarDistance(int count)
    {
        isDistance     = true;
        
        // The timeout checks isDistance, so it does nothing if a respawn has already closed the
        // magnet. An earlier magnet's timeout is cancelled.
        CancelInvoke("Ondistance");
        Invoke("Ondistance", 10);

        m_distance = 20;
        magnet.SetActive(true);
    }

    // Closed magnet
    public void  DownDistance()
    {
        // Called on every respawn, so the magnet never survives a death.
        isDistance = false;

        m_distance = 10;
        magnet.SetActive(false);
    }
    // Magnet timeout
    public void Ondistance()
    {
		if(isDistance)
		{
			DownDistance ();
		}
    }

    /*********** Shield *************/
    
    // open the shield
    private void StartInvincible(float time)
    {
        // Only one shield timer should matter, so an earlier one is cancelled. The callback checks
        // isInvincible, so a call that arrives after the shield is already down does nothing.
        isInvincible = true;
        CancelInvoke("OnInvincible");
        Invoke("OnInvincible", time);
        invincibleObj.SetActive(true);
    }

    // closed the shield
    private void OnInvincible()
    {
		if (isInvincible) 
		{
			isInvincible = false;
			invincibleObj.SetActive (false);
		}
    }

    public int GetLife()
    {
        // Remaining lives, not hit points; hit points are in statAttribute under ELife.
        return life;
    }
    public void ReductionLife()
    {
        // The count drops even when there is no game UI; only the refresh and the end-of-game
        // screen depend on it.
        life--;
        if (null == Main.uiGame)
        {
            return;
        }
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            Main.uiGame.RefreshLife(m_oid, life);
        }

        // Running out of lives opens the settlement screen only for the local player; an AI plane
        // keeps respawning.
        if (life <= 0 && playerType.Equals((int)EPlayer.ESelf))
        {
            Main.uiGame.OpenSettlement();
        }
    }
    // self-healing
    void AutomaticHp()
    {
        if (Main.isSuspended)
        {
            return;
        }
        if(IsDeath())
        {
            return;
        }
        
        // Get automatic hp healing points per second
        if (statAttribute == null)
        {
            return;
        }

        // Heal amount and cap are handled inside StatAttribute; this only triggers one tick per
        // second.
        statAttribute.AutomaticHp();

        Main.uiGame.SetHpBarShow(m_oid);

    }

    private void OnMutex()
    {
        if (isMutex)
        {
            mutexTime -= Time.deltaTime;
            // Moves through the Rigidbody2D by a tenth of the knockback vector each frame for
            // about 0.3 seconds; e.g. a 4-unit separation pushes 0.4 units per frame.
            GetComponent<Rigidbody2D>().MovePosition(myTransform.position + (mutexV3 * 0.1f));

            // The camera keeps following the local player during knockback, since OnMove, which
            // normally moves the camera, returns early while isMutex is set.
            if (playerType.Equals((int)EPlayer.ESelf ) && !IsDeath())
            {
                Main.camera.transform.position = this.transform.position;
            }

            if (mutexTime <= 0)
            {
                isMutex = false;
            }
        }
    }

    private void StartMutex(Vector3 pos)
    {
        // Restarting replaces any knockback in progress rather than adding to it.
        mutexV3 = pos;
        isMutex = true;
        mutexTime = 0.3f;
    }


    void OnTriggerEnter2D(Collider2D collision)
    {
        // Each tag routes to its own handler; unknown tags are ignored.
        var tag = collision.gameObject.tag;
        switch( tag)
        {

            // props
            case "dropProps":
                OnDropProps(collision.gameObject);
                break;
            // player
            case "player":
                OnTagPlayer(collision.gameObject);
                break;
            // Bullet
            case "bullet":
                OnTagBullet(collision.gameObject);
                break;
            // Missile
            case "missile":
                OnTagMissile(collision.gameObject);
                break;
            //Ray
            case "ray":
                OnTagRay(collision.gameObject);
                break;
            //Whirlpool
            case "whirlpool":
                OnWhirlpool(collision.gameObject);
                break;
            //Restricted area
            case "border1":

                //1000 Hp directly to zero
                statAttribute.ReductionHp(1000);

                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    PlaySound(Sound.EAccidentalDeath);
                }
                    // Attacker oid 0 means no kill credit, and OnDeath skips its explosion sound.
                    OnDeath(0);
                    Main.uiGame.SetHpBarShow(m_oid);
                break;
        }

    }
    
    public void OnWhirlpool(GameObject obj)
    {
        // A shield makes the plane immune to the whirlpool; without one it dies as at the border.
        if (isInvincible)
        {
            return;
           
        }
        
        //1000 Hp directly to zero
        statAttribute.ReductionHp(1000);

        if (playerType.Equals((int)EPlayer.ESelf))
        {
            PlaySound(Sound.EAccidentalDeath);
        }
            OnDeath(0);
            Main.uiGame.SetHpBarShow(m_oid);
        
    }

    public void OnDropProps(GameObject obj)
    {
        // The trigger collider sits on a child of the pickup, so CDropProps is looked up on the
        // parent.
        CDropProps cDrop = obj.transform.parent.GetComponent<CDropProps>();
        if (null == cDrop)
        {
            return;
        }

        // Eat returns the amount this plane receives; 0 means nothing was granted, but the pickup
        // is still destroyed first if it has flagged itself for destruction.
        int readingNum = cDrop.Eat(m_oid);

        if (cDrop.isDestruction)
        {
            Destroy(cDrop.gameObject);
        }
        if (readingNum.Equals(0))
        {
            return;
        }

        string str = string.Empty;
        switch (cDrop.m_type)
        {
            // EXP
            case DropProps.EXP:
                // AI planes gain twice the experience from the same orb, e.g. an orb of 5 gives
                // the player 5 and an AI 10.
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    statAttribute.AddExp(readingNum);
                }
                else
                {
                    statAttribute.AddExp(readingNum*2);
                }
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.EExp);
                }
                // Plain experience orbs return here, so they never show the pickup banner at the
                // end.
                return;
            //medical
            case DropProps.HPPackage:
                statAttribute.AddHp(readingNum);
               
                Main.uiGame.SetHpBarShow(m_oid);
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    Main.audioControl.PlaySound(AudioType.EUpSound, Sound.EHp);
                    // Stops the low-health alarm once healing lifts the plane out of the alarm
                    // range.
                    if (!statAttribute.IsAlarm())
                    {
                        Main.audioControl.StopSound(AudioType.EAlarm);
                    }
                }
                str = "MedicalPackage";
                break;
            // Empirical bag
            case DropProps.EXPPackage:
                 statAttribute.AddExp(readingNum);
                 str = "ExpPackage";
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound,Sound.EExp);
                }
                break;
            // Missile
            case DropProps.Missle:
                skillManage.AddProps(AttackType.EMissile, readingNum);
                Main.uiGame.RefreshPropsPicShow();
                str = "Missle";
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.EExp);
                }
                break;

            // Scattering missile
            case DropProps.ScatteringMissile:
                skillManage.AddProps(AttackType.ScatteringMissile, readingNum);
                str = "ScatteringMissle";
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.EExp);
                }
                Main.uiGame.RefreshPropsPicShow();
                break;

            // Ray
            case DropProps.RayBall:
                skillManage.AddProps(AttackType.ERay, readingNum);
                str = "RayBall";
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.EExp);
                }
                Main.uiGame.RefreshPropsPicShow();
                break;

            // Shield
            case DropProps.Shield:
                // The pickup amount is used as the shield duration in seconds.
                StartInvincible(readingNum);
                str = "ProtectShield";
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.EExp);
                }
                break;

            // Magnet
            case DropProps.Magnet:
                StarDistance(readingNum);
                str = "Magnet";
                if (playerType.Equals((int)EPlayer.ESelf))
                {
                    Main.audioControl.PlaySound(AudioType.EbtnSound, Sound.EExp);
                }
                break;
        }
        // The pickup banner is only shown for the local player, using the name chosen in the
        // switch.
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            Main.uiGame.GetDropShow(str);
        }

    }

    void OnTagPlayer(GameObject obj)
    {
        // A shielded plane ignores collisions completely, with no knockback or damage.
        if (isInvincible)
        {
            return;
        }

        CPlayer CObj = obj.GetComponent<CPlayer>();
        if (null == CObj)
        {
            return;
        }

        //the foe does not take injury
        if (CObj.isInvincible)
        {
            return;
        }

       
            if (!isInvincible)
            {
                Vector3 mutexV3 = Vector3.one;
                // A dead plane has already been moved far away, so the push direction uses its
                // recorded death position instead.
                if (CObj.IsDeath())
                {
                    mutexV3 = this.transform.position - CObj.deathPos;
                }
                else
                {
                    mutexV3 = this.transform.position - obj.transform.position;
                }
                StartMutex(mutexV3);
            }

        // Both planes lose the smaller of the two hit-point totals, so the weaker one dies; e.g.
        // 300 against 500 leaves this plane at 0 and the other at 200, and equal totals kill both.
        int CObjHp = CObj.statAttribute.GetAttribute(EAttribute.ELife);
        int thisHp = statAttribute.GetAttribute(EAttribute.ELife);

        // isReductionHp skips the damage from one collision and then clears itself.
        if (!isReductionHp)
        {
            //  blood
            if (CObjHp > thisHp || CObjHp.Equals(thisHp))
            {
                statAttribute.ReductionHp(thisHp);
                CObj.statAttribute.ReductionHp(thisHp);
                
            }
            else
            {

                statAttribute.ReductionHp(CObjHp);
                CObj.statAttribute.ReductionHp(CObjHp);

            }

            Main.uiGame.SetHpBarShow(m_oid);

            Main.uiGame.SetHpBarShow(CObj.m_oid);
        }
        else
        {
            isReductionHp = false;
        }
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            if (statAttribute.IsAlarm())
            {
                Main.audioControl.PlaySound(AudioType.EAlarm, Sound.EAlarm);
            }
        }
        // Either way, the collision ends with a death check credited to the other plane.
        if (playerType.Equals((int)EPlayer.ESelf))
        {
          
            OnDeath(CObj.m_oid);
            
        }
        else
        {
           
            OnDeath(CObj.m_oid);
           
        }
    }


    #region Obstruction in the way
    private void AttackSkill(GameObject obj,EAttribute type)
    {
        if (isInvincible)
        {
            return;
        }
        CSkill cskill = obj.GetComponent<CSkill>();
        if (null == cskill)
        {
            return;
        }

        // A plane's own projectiles never hurt it.
        if (cskill.nOid.Equals(m_oid))
        {
            return;
        }

        // Damage comes from the attacker's current stats, so a hit from a plane that is no longer
        // in the scenario is ignored.
        CPlayer attacker = Main.scenarioManage.GetPlayerData(cskill.nOid);
        if (null == attacker)
        {
            return;
        }

        int num = 0;
        //ray 
        if (cskill.type.Equals(AttackType.ERay))
        { 
            num = 100;           
            StartSlowSpeed();
        }
        else
        {
             num = attacker.statAttribute.GetAttribute(type);
        }

        statAttribute.ReductionHp(num);

        Main.uiGame.SetHpBarShow(m_oid);

        //Rebound
        if (!isInvincible && cskill.type.Equals(AttackType.EMissile))
        {
            Vector3 mutexV3 = this.transform.position - obj.transform.position;
            StartMutex(mutexV3);
        }

        // Slash animation

        SetColor();
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            if (statAttribute.IsAlarm())
            {
                Main.audioControl.PlaySound(AudioType.EAlarm, Sound.EAlarm);
            }
        }
        // Missile hits play their own explosion sound and pass isEffect so OnDeath does not add
        // its explosion effect.
        if (cskill.type.Equals(AttackType.EMissile) || cskill.type.Equals(AttackType.ScatteringMissile))
        {
            PlaySound(Sound.EMissleExplosion);
            OnDeath(cskill.nOid,true);
        }
        else
        {
           
            OnDeath(cskill.nOid);

        }
        // After being hit, an AI plane may decide to flee from its target.
        AlertNear();
    }

    private void  OnTagMissile(GameObject obj)
    {
        AttackSkill(obj, EAttribute.EMissileAttack);
    }

    private void OnTagBullet(GameObject obj)
    {
        AttackSkill(obj, EAttribute.EBulletAttack);
    }

    private void OnTagRay(GameObject obj)
    {
        // Rays hit through AttackSkill, where the ERay branch replaces the attribute damage with a
        // fixed amount.
        AttackSkill(obj, EAttribute.EBulletAttack);
    }
 #endregion

    public bool IsDeath()
    {
        // A plane is dead when its hit points are below 1; lives are tracked separately.
        int num = statAttribute.GetAttribute(EAttribute.ELife);
        if (num < 1)
        {
            return true;
        }
        return false;
    }
    
    void OnDeath(int attackOid,bool isEffect=false)
    {
        // Does nothing for a living plane, so every damage path can call it unconditionally.
        if (IsDeath())
        {
            // Death animations

            if (!isEffect)
            {
                PlayEffect("effect/Baozha", CUIManage.Instance.skillEffect);
            }

            // Audio
            if (attackOid != 0)
            {
                PlaySound(Sound.EExplosionDeath);
            }

            //KO the target image
            modelsPic.enabled = false;
            box.enabled = false;
            isMove = false;
            CPlayer attack = Main.scenarioManage.GetPlayerData(attackOid);
           Vector3 pos =  this.transform.position;
            if (attack != null)
            {
                // The experience drop is linked to the killer when it exists, otherwise it is
                // dropped without one.
                DrodExp(pos, attack);
            }
            else
            {
                DrodExp(pos);
            }
            KillManage.Instance.AddKill(attackOid, m_oid);


            // Rendering
            invincibleObj.SetActive(false);
         
            deathPos = this.transform.position;
            // The dead plane is parked 100000 units away on x instead of being destroyed, so the
            // same object is reused on respawn.
            this.transform.position = new Vector3(100000, 0, 0);

            // The player respawns after 1 second and AI planes after 3; the camera stops following
            // the player while it is dead.
            if (playerType.Equals((int)EPlayer.ESelf))
            {
                Invoke("AutomaticResurrection", 1.0f);
                Main.cameraMove.obj = null;
            }
            else
            {
                Invoke("AutomaticResurrection", 3.0f);
            }
            if (playerType.Equals((int)EPlayer.ESelf))
            {
                Main.audioControl.StopSound(AudioType.EAlarm);
            }
        }
    }


    void DrodExp( Vector3 pos,CPlayer target = null)
    {
        //Drop's experience
        ExpData ex = ReadData.Instance.GetExpData(statAttribute.GetLv());
        if (ex == null) 
        {
            return;
        }
        int expValue = ex.dropExp;
        
        // The dropped amount is taken from the victim's own experience before being spawned as
        // pickups.
        statAttribute.ReductionExp(expValue);
        Main.scenarioManage.LoadDropExp(m_oid,expValue,pos,target);

    }
    
    void OnResurrection()
    {
        //Open target image

        modelsPic.enabled = true;
        isMove = true;
        box.enabled = true;
        
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            Main.cameraMove.obj = this.obj;
        }

        // A fresh random spawn point is used; nothing is kept from the death position.
        gameObject.transform.position = Main.scenarioManage.GetRandomPos(0);
        
        // Every respawn resets hit points, makes the missile the selected skill and sets the
        // missile count to 5.
        statAttribute.FullHp();
        skillManage.curUse = AttackType.EMissile;
        skillManage.SetProps(AttackType.EMissile, 5);
        if (Main.uiGame != null)
        {
            Main.uiGame.SetHpBarShow(m_oid);
            Main.uiGame.RefreshMissleCount();
            if (playerType.Equals((int)EPlayer.ESelf))
            {

                Main.uiGame.RefreshPropsPicShow();
            }
        }

        
        
        // Each respawn, including the first one from Init, costs a life.
        ReductionLife();

        // Two seconds of spawn protection; the shield timer is restarted, so an earlier shield
        // pickup ends with it.
        StartInvincible(2);

        // Slow and magnet are cleared so no timed state carries over past death.
        DownSlowSpeed();

        DownDistance();
        
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            if (null != Main.uiGame)
            {
                // Resets the player's boost gauge to 3 seconds and a full bar.
                Main.uiGame.speedTime = 3.0f;
                Main.uiGame.speedArticle.fillAmount = 1;
            }
        }

    }

    /// <summary>
    /// Automatic recovery plane
    /// </summary>
    void AutomaticResurrection()
    {
        // No respawn once the game has ended, and none if something already revived the plane.
        if (!Main.isGame)
        {
            return;
        }
        if(!IsDeath())
        {
            return;
        }
        OnResurrection();
    }


    // speed up
    public void SpeedUp()
    {
        // Multiplies forward speed by 2.5 until CancelSpeedUp; AI planes use it to flee and to
        // ram.
        speedUp = 2.5f;
    }
    // cancel boost
	public void CancelSpeedUp()
	{
        speedUp = 1;
	}
    // Slow down
    void SlowDown()
    {
        // Halves speed and turning; with a speed of 10 a boosted, slowed plane moves 10 × 2.5 ×
        // 0.5 = 12.5 units per second.
        slowDown = 0.5f;
    }
    // Cancellation of deceleration
    void CancelSlowDown()
    {
        slowDown = 1;
    }

    void OnSlowSpeed()
    {
        if (isSlow)
        {
            DownSlowSpeed();
        }
    }
    void StartSlowSpeed()
    {
        isSlow = true;
        // A new ray hit restarts the 3-second slow instead of stacking a second timeout.
        CancelInvoke("OnSlowSpeed");
        Invoke("OnSlowSpeed", 3);

        SlowDown();
        // The "Gandian" effect is parented to effectPos so it follows the plane.
        PlayEffect("effect/Gandian", effectPos);
    }

    void DownSlowSpeed()
    {
        isSlow = false;
        CancelSlowDown();
    }
    public int GetHitChance()
    {
        // Returns 0 when nothing was launched, which also avoids dividing by zero.
        int num = 0;
        if (sendPropsCount.Equals(0))
        {
            return 0;
        }
        // Percentage truncated to an int, e.g. 3 hits from 4 launches gives 75.
        float hit = (hitCount / sendPropsCount) * 100;
        num = (int)hit;
        // Any result above 100 is replaced by 86.
        if ( num > 100)
        {
            num = 86;
        }
        return num;
    }

    // Send a skill

    public void SendSkill(AttackType type)
    {
        if (IsDeath())
        {
            return;
        }
        if (Main.isSuspended)
        {
            return;
        }
        // The launch counter goes up even when the send method returns early for lack of ammo or
        // cooldown; other skill types do nothing.
        switch (type)
        {
            case AttackType.EMissile:
                SendMissile(type);
                sendPropsCount++;
                break;
            case AttackType.ERay:
                SendRay(type);
                sendPropsCount++;
                break;
            case AttackType.ScatteringMissile:
                SendScatteringMissile(type);
                sendPropsCount++;
                break;
        }



    }

    // Automatically fire bullets
    void SendBullet()
    {
        if (Main.isSuspended)
        {
            return;
        }
        if (IsDeath())
        {
            return;
        }
        // Planes below level 4 fire one bullet from launchPos1; from level 4 they fire two, from
        // launchPos2 and launchPos3.
        if (statAttribute.GetLv() < 4)
        {
            CreateBullet(launchPos1);
        }
        else
        {
            CreateBullet(launchPos2);
            CreateBullet(launchPos3);
        }
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            // Random.Range with ints excludes the upper bound, so one of the three Sound values 7,
            // 8 or 9 is picked.
            int num = Random.Range(7, 10);
            Main.audioControl.PlaySound(AudioType.EBulletSound, (Sound)num);
        }
    }
    void CreateBullet(Transform parent)
    {
        GameObject bullet = CUIManage.Instance.GetPreset("bullet/bullet");

        CSkill cskill = bullet.GetComponent<CSkill>();

        // Create a projectile
        cskill.Init(parent, m_oid, 50, 45, AttackType.EBullet);
        // The local player's bullets get a different sprite from AI bullets.
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            bullet.GetComponent<SpriteRenderer>().sprite = CUIManage.Instance.GetPic("bullet/zidan1");
        }
    }
    
    void SendMissile(AttackType type)
    {
        // purchase tool
        if (!skillManage.IsSendMissle(type))
        {
            if (playerType.Equals((int)EPlayer.ESelf))
            {
                //in CD
                if (skillManage.IsCD())
                {
                    return;
                }
                Main.uiGame.MissleInsufficient();
            }
            return;
        }
        // The cooldown starts before spawning, so a later failure in this method would still leave
        // the skill on cooldown.
        skillManage.SendSkillOnCD();
        //Create Missile
        GameObject Missile = CUIManage.Instance.GetPreset("bullet/missile");

        CSkill cskill = Missile.GetComponent<CSkill>();

        // Create a missile
        cskill.Init(roateObj.transform, m_oid, statAttribute.GetAttribute(EAttribute.EMissileSpeed), 60, type);

        skillManage.ReduceProps(AttackType.EMissile);

        if (playerType.Equals((int)EPlayer.ESelf))
        {
            PlaySound(Sound.ESendMissle);
            if (Main.uiGame != null)
            {
                Main.uiGame.RefreshPropsPicShow();
            }
        }
    }

    // Launch light
    void SendRay(AttackType type)
    {
        // purchase tool
        if (!skillManage.IsSendMissle(type))
        {
            return;
        }
        skillManage.SendSkillOnCD();
        GameObject ray = null;
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            ray = CUIManage.Instance.GetPreset("bullet/myRay");
        }
        else
        {
             ray = CUIManage.Instance.GetPreset("bullet/eRay");
        }
        CSkill cskill = ray.GetComponent<CSkill>();

        // Rays fly 10 slower than the missile speed stat.
        cskill.Init(roateObj.transform, m_oid, statAttribute.GetAttribute(EAttribute.EMissileSpeed)-10, 80, type);

        skillManage.ReduceProps(AttackType.ERay);

        if (playerType.Equals((int)EPlayer.ESelf))
        {
            PlaySound(Sound.ESendRay);
            Main.uiGame.RefreshPropsPicShow();
        }
    }

    // Launch of scattering missile
    void SendScatteringMissile(AttackType type)
    {
        // purchase tool
        if (!skillManage.IsSendMissle(type))
        {
            return;
        }
        skillManage.SendSkillOnCD();
        // Three missiles are spawned with indexes 0 to 2, which CSkill uses for their spread, but
        // only one scatter prop is consumed.
        for (int i = 0; i < 3; i++)
        {
            //Create Missile
            GameObject Missile = CUIManage.Instance.GetPreset("bullet/missile");

            CSkill cskill = Missile.GetComponent<CSkill>();

            // Create a missile
            cskill.Init(roateObj.transform, m_oid, statAttribute.GetAttribute(EAttribute.EMissileSpeed), 60, type,i);
        }

        skillManage.ReduceProps(AttackType.ScatteringMissile);

        if (playerType.Equals((int)EPlayer.ESelf) && Main.uiGame != null)
        {
            PlaySound(Sound.ESendMissle1);
            Main.uiGame.RefreshPropsPicShow();

        }
    }

    /// <summary>
    /// AI launch: aimed at a precomputed direction instead of the aim marker, and its sound plays
    /// without the player check.
    /// </summary>
    void AISendMissile(AttackType type,Transform tran,Vector3 pos)
    {
        // purchase tool
        if (!skillManage.IsSendMissle(type))
        {
            return;
        }
        skillManage.SendSkillOnCD();
        //Create Missile
        GameObject Missile = CUIManage.Instance.GetPreset("bullet/missile");

        CSkill cskill = Missile.GetComponent<CSkill>();

        // Create a missile
        cskill.InitAI(tran, pos, m_oid, statAttribute.GetAttribute(EAttribute.EMissileSpeed), 60, type);

        skillManage.ReduceProps(AttackType.EMissile);
        PlaySound(Sound.ESendMissle);
    }


    void AISendRay(AttackType type, Transform tran, Vector3 pos)
    {
        // purchase tool
        if (!skillManage.IsSendMissle(type))
        {
            return;
        }
        skillManage.SendSkillOnCD();
        //Create Ray
        GameObject ray = CUIManage.Instance.GetPreset("bullet/eRay");

        CSkill cskill = ray.GetComponent<CSkill>();

        // Create a ray
        cskill.InitAI(tran, pos, m_oid, statAttribute.GetAttribute(EAttribute.EMissileSpeed)-15, 80, type);

        skillManage.ReduceProps(AttackType.ERay);
        PlaySound(Sound.ESendRay);
    }

    void AISendScatteringMissile(AttackType type, Transform tran, Vector3 pos)
    {
        // purchase tool
        if (!skillManage.IsSendMissle(type))
        {
            return;
        }
        skillManage.SendSkillOnCD();

        for (int i = 0; i < 3; i++)
        {
            //Create Missile
            GameObject Missile = CUIManage.Instance.GetPreset("bullet/missile");

            CSkill cskill = Missile.GetComponent<CSkill>();

            // Create a missile
            cskill.InitAI(tran, pos, m_oid, statAttribute.GetAttribute(EAttribute.EMissileSpeed), 60, type,i);
        }

        skillManage.ReduceProps(AttackType.ScatteringMissile);
        PlaySound(Sound.ESendMissle1);

    }
    
    
    /// <summary>
    /// The isColor flag ensures only a pending flash resets the tint to white.
    /// </summary>
    void ColorChange()
    {
        if (isColor)
        {
            modelsPic.color = Color.white;
            isColor = false;
        }
    }
    void SetColor()
    {
        isColor = true;
        modelsPic.color = Color.red;
        // Repeated hits each schedule a reset, so the first reset ends the red flash after 0.2
        // seconds.
        Invoke("ColorChange",0.2f);
    }

    // Move direction
    public void MoveDirection(int type)
    {
        if (IsDeath())
        {
            return;
        }
        // The sign of type sets the orbit direction for the aim marker; turning continues each
        // frame while mainIsTurn is set.
        y = type;
        mainIsTurn = true;
    }

    // Angle val
    public void JoystickAngle(float fAngle)
    {
        if (IsDeath())
        {
            return;
        }
        // The joystick angle is negated because positive z rotation in Unity is counterclockwise.
        angle = new Vector3(0, 0,-fAngle);

    }

    void OnMove()
    {
        // Normal movement is suspended during knockback so the two do not add up.
        if (isMutex)
        {
            return;
        }
        if (playerType.Equals((int)EPlayer.ESelf ))
        {
            MainPlayerMove();
        }
        else
        {
            AIMove();
        }
    }

    void MainPlayerMove()
    {
        float a = 0;
        if (isMove)
        {
            // Moves forward along local up by speed × boost × slow × deltaTime, and the camera
            // snaps to the plane.
            a = Time.deltaTime * (statAttribute.GetAttribute(EAttribute.ESpeed) * speedUp * slowDown);
            transform.Translate(Vector3.up * a);

            Main.camera.transform.position = this.transform.position;
        }

   

        // The body turns toward the aim marker by a per-frame slerp fraction of 0.003 × turn rate
        // × slow, not scaled by deltaTime; e.g. turn 100 gives 0.3 of the remaining angle each
        // frame.
        a = (0.003f * statAttribute.GetAttribute(EAttribute.ETurn))* slowDown;
        myTransform.rotation = Quaternion.Slerp(myTransform.rotation, roateObj.rotation, a);

        //搖桿移動
        if (mainIsTurn)
        {
            // While turning, the aim marker orbits tagPos by 3 degrees per frame in the direction
            // set by y.
            roateObj.transform.RotateAround(tagPos.position, new Vector3(0, 0, y), 3f);
        }

        if(Hero.Instance.isRocker)
        { 
            // In joystick mode the camera rocker eases 15% per frame toward the joystick angle,
            // which also swings the aim marker parented to it.
            Main.cameraMove.parentRocker.rotation = Quaternion.Lerp(Main.cameraMove.parentRocker.rotation, Quaternion.Euler(angle), 0.15f);
        }
    }

    void AIMove()
    {
        float a = 0;
        if (isMove)
        {
            a = Time.deltaTime * statAttribute.GetAttribute(EAttribute.ESpeed) * speedUp * slowDown;
            transform.Translate(Vector3.up * a);


        }

        // Random turning is off while ramming, so the ram heading is not disturbed.
        if(isTurn&& !isOnCollision)
        {
              // Turns by 0.1 × turn rate × slow degrees per frame around z, with randomY giving
              // the direction.
              a = (0.1f * statAttribute.GetAttribute(EAttribute.ETurn)*slowDown );

            myTransform.Rotate(new Vector3 (0, 0, randomY), a);
        }



        if (isOnCollision)
        {
            // While ramming, the Euler angles are lerped toward angleV3 by 0.01 × turn rate × slow
            // per frame.
            a = (0.01f * statAttribute.GetAttribute(EAttribute.ETurn) )* slowDown;
            Vector3 currentRot = Vector3.Lerp(myTransform.eulerAngles, angleV3, a);

            myTransform.eulerAngles = currentRot;
        }
    }
    
    public void RandomMovePos()
    {
        if (Main.isSuspended)
        {
            return;
        }
        int num = 0;
        // Rolls 0 to 5: 1 turns one way, 2 the other, 3 to 5 fly straight, and 0 keeps the current
        // turn state.
        num = Random.Range(0, 6);
        //If it is greater than 2 is straight

        if (num.Equals(1))
        {
            randomY = 1;
            isTurn = true;
        }
        if (num.Equals(2))
        {
            randomY = -1;
            isTurn = true;
        }

        if (num > 2)
        {
            isTurn = false;
        }
    }
    void RefreshModels()
    {
        // The sprite comes from the path held in planeData.pic, so Init must assign planeData
        // first.
        modelsPic.sprite = CUIManage.Instance.GetPic(planeData.pic);
    }

    void PlayEffect(string ptach,Transform tranParent)
    {
        GameObject eff = CUIManage.Instance.GetPreset(ptach);
        eff.transform.parent = tranParent;
        // The effect is placed at effectPos but at z -5, so it draws in front of the planes.
        eff.transform.position = new Vector3(effectPos.position.x, effectPos.position.y, -5);
    }

	void OnTriggerStay2D(Collider2D collision)
	{
		// Touching a border or whirlpool cancels any ram and forces a turn whose direction depends
		// on which wall child was hit and the current heading.
		if (collision.gameObject.tag.Equals("border") || collision.gameObject.tag.Equals("whirlpool"))
        {
            isOnCollision = false;
            isTurn = true;
			if(collision.name.Equals("shang"))
			{
				// For "shang", a heading between 0 and 180 degrees turns one way and any other
				// heading the other way; "xia" uses the 180 to 360 range.
				if (this.transform.localEulerAngles.z < 180 && this.transform.localEulerAngles.z >0)
				{
					randomY = 1;
				}
				else
				{
					randomY = -1;
				}
			}
			if(collision.name.Equals("xia"))
			{
				if (this.transform.localEulerAngles.z < 360 && this.transform.localEulerAngles.z > 180)
				{
					randomY = 1;
				}
				else
				{
					randomY = -1;
				}
			}
			if(collision.name.Equals("zuo"))
			{
				// For "zuo" and "you", a heading outside both quarter ranges, including exact
				// multiples of 90, keeps the previous randomY.
				bool a = this.transform.localEulerAngles.z < 180 && this.transform.localEulerAngles.z > 90;
				bool b = this.transform.localEulerAngles.z < 90 && this.transform.localEulerAngles.z > 0;
				if (a)
				{
					randomY = 1;
				}
				if (b)
				{
					randomY = -1;
				}
			}
					if(collision.name.Equals("you"))
					{
						 bool a = this.transform.localEulerAngles.z < 360 && this.transform.localEulerAngles.z > 270;
						 bool b = this.transform.localEulerAngles.z < 270 && this.transform.localEulerAngles.z > 180;
                        if (a)
                        {
                            randomY = 1;
                        }
                        if (b)
                        {
                            randomY = -1;
                        }

                    }
                }
      
	}
    void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving a border stops the forced turn; leaving a whirlpool does not.
        if (collision.gameObject.tag.Equals("border"))
        {
            isTurn = false;
        }
    }



    void AlertNear()
    {
        // Only AI planes react to being hit by fleeing.
        if (playerType.Equals((int)EPlayer.ESelf))
        {
            return;
        }

        if (targerOid!=0)
        {
             CPlayer other = Main.scenarioManage.GetPlayerData(targerOid);
            // A dead target clears the target and its speed and ram state, but this call still
            // goes on to compare hit points with it.
            if (other.IsDeath())
            {
                SetTatgerOid(0);
            }

            //Probability of escape
            int num = Random.Range(0, 101);
            if (num > statAttribute.escapeChance)
            {
                return;
            }

            // Number of principals
            int CpHp = statAttribute.GetAttribute(EAttribute.ELife);
            // number of enemies
            int CObjHp = other.statAttribute.GetAttribute(EAttribute.ELife);
            // Flees when below a third of max hit points and weaker than the target; e.g. max 900
            // gives 300, so 250 against a target at 400 flees.
            int maxHp = statAttribute.GetAttribute(EAttribute.EMaxLife) / 3;
            // (1/3 maximum number of shares)>master.   Less than the enemy
            if (maxHp > CpHp && CpHp < CObjHp)
            {
                    // only rotation
                   transform.rotation = Quaternion.Euler(-other.transform.localEulerAngles);
                   SpeedUp();           
            }
        }

    }
    //Search the nearest weakest enemy
    //Launch a missile to the target
    //Detecting targets within a certain distance at intervals
    void LookingTargets()
    {
        // Starting at 1000 means only planes with fewer than 1000 hit points can be chosen; among
        // planes within 50 units the lowest hit points wins, and ties keep the first one found.
        float hp = 1000;
        int  m_targerOid =0;
        foreach (var pair in Main.scenarioManage.mapPlayer)
        {
            if (pair.Value.m_oid.Equals(this.m_oid))
            {
                // 不取自己
                continue ;
            }
            Vector3 mPos = transform.position;
            Vector3 tPos = pair.Value.transform.position;

            Vector3 dis = tPos - mPos;

            float dtr = dis.magnitude;

            if (dtr<50)
            {
                int chp = pair.Value.statAttribute.GetAttribute(EAttribute.ELife);

                if (hp > chp)
                {
                    m_targerOid = pair.Value.m_oid;
                    hp = chp;
                }
            }

        }

        // With no candidate the oid stays 0, the lookup returns null, and SetTatgerOid clears the
        // speed boost and ram state.
        targerOid = m_targerOid;
        CPlayer otherPler= Main.scenarioManage.GetPlayerData(targerOid);
        if(otherPler == null)
        {
            SetTatgerOid(m_targerOid);
            return;
        }
        if (otherPler.IsDeath())
        {
            SetTatgerOid(m_targerOid);
            return;
        }
        // With a live target the AI may fire at it and may start a ram, each by its own random
        // roll.
        AISendMiss(otherPler.transform);
        CollisionPlane(otherPler.transform);



    }
    //The AI plane sends an arsenal
    void AISendMiss(Transform tran)
    {
     

        // Fires only when a 1 to 100 roll is at most propsProbabilityChance, using whichever skill
        // skillManage.curUse selects.
        int num = Random.Range(1, 101);
        if (num > statAttribute.propsProbabilityChance)
        {
            return;
        }
        Vector3  mPos = Main.scenarioManage.GetRotationAngle(transform, tran);

      
        switch (skillManage.curUse)
        {
            case AttackType.EMissile:
                 AISendMissile(skillManage.curUse,this.transform,mPos);
                 break;
            case AttackType.ERay:
                 AISendRay(skillManage.curUse, this.transform, mPos);
                 break;
            case AttackType.ScatteringMissile:
                 AISendScatteringMissile(skillManage.curUse, this.transform, mPos);
                 break;
        }
        
    }
    //AI airliners collided
    void CollisionPlane(Transform tran)
    {
        // Rams only when a 1 to 100 roll is at most collisionChance.
        int num = Random.Range(1, 101);
        if (num > statAttribute.collisionChance)
        {
            return;
        }
        CPlayer otherPler = Main.scenarioManage.GetPlayerData(targerOid);

        int otherHp = otherPler.statAttribute.GetAttribute(EAttribute.ELife);

        int otherMaxHp = otherPler.statAttribute.GetAttribute(EAttribute.EMaxLife);

        int hp = statAttribute.GetAttribute(EAttribute.ELife);

        // The target must be at no more than half its max hit points, and this plane must have at
        // least the target's max; e.g. target 250 of 600 and own 700 will ram.
        if (otherMaxHp/2 < otherHp)
        {
            return;
        }
        if (hp < otherMaxHp)
        {
            return;
        }
        // Sets the heading AIMove steers toward, then boosts and enters ram mode, which disables
        // random turning.
        angleV3 = Main.scenarioManage.GetRotationAngle(transform, otherPler.transform);

        SpeedUp();
        isOnCollision = true;


    }


    private void SetTatgerOid(int oid)
    {
       targerOid = oid;

        // Changing target always ends any boost and ram from the previous target.
        CancelSpeedUp();
        isOnCollision = false;

    }



     void PlaySound(Sound type)
    {
        AudioClip audioClip = Main.audioControl.GetSound(type);
        // Replacing the clip on the single AudioSource cuts off any sound already playing from
        // this plane.
        m_audioSource.clip = audioClip;
        m_audioSource.Play();
    }






}
