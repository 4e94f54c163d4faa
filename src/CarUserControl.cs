/*
 * Turns player input into driving commands for a car controller each physics step, and also runs
 * the AI and race-finish driving of the same car. Start classifies the car as player, AI or
 * multiplayer/ghost from its tag and the race type, and caches the car's MaxSpeed. For the player
 * only, it finds the on-screen button objects and builds touch rectangles for the selected control
 * layout. FixedUpdate then turns touches, tilt or the mouse button into steering h and throttle v,
 * tints the buttons and the brake backlight, caps speed while turning hard, calls car.Move and
 * picks a driver animation. SetControlRects must run before the player path uses the rectangles,
 * and it runs again through SetControl, which Start registers with the notification centre.
 */
using System;
using System.Linq;
using UnityEngine;

public class CarUserControl: MonoBehaviour 
{
    private UnityStandardAssets.Vehicles.Car.CarControllerN car;
    /// <summary>
    /// Sentinel point far outside any screen rectangle, so Rect.Contains is false for it; it marks
    /// "no active touch" in postch, postchBegan and postchEnded.
    /// </summary>
    private Vector2 invalidTouch = new Vector2(-999999,999999);
    /// <summary>
    /// Set when the tag contains "ai" in any letter case; FixedUpdate re-checks the tag and also
    /// sets it when the race ends, but nothing here clears it.
    /// </summary>
    bool IsAI;
    /// <summary>
    /// True only for cars tagged MPlayer or Ghost in a multiplayer or ghost race; such cars get no
    /// Move call from this script while racing.
    /// </summary>
    bool IsMultiPlayerAI;
  
    /// <summary>
    /// Touch areas in screen pixels with the origin at the top-left, matching postch, which flips
    /// touch y as Screen.height - y.
    /// </summary>
    Rect rectBrake;
    Rect rectAccel;

    Rect rectLeftSteerArrow;
    Rect rectRightSteerArrow;

    GameObject Player;

    public Animations animations;

    GameObject LeftArrow;
    GameObject RightArrow;

    GameObject LeftAccel;
    GameObject RightAccel;

    GameObject LeftBrake;
    GameObject RightBrake;
    
    [HideInInspector]
    public Transform BackLight;

    /// <summary>
    /// MaxSpeed as read in Start; FixedUpdate restores it, or sets 80% of it while steering hard.
    /// </summary>
    float OriginalSpeed;

    private void Start()
    {        
        BackLight = transform.FindChild("BackLightPlane");
        Player = transform.FindChild("Player").gameObject;

        // The tag test ignores letter case, so any tag containing "ai" or "AI" counts.
        if (gameObject.tag.ToLower().Contains("ai"))
        {
            IsAI = true;
        }

        if (IxlaVel.Gaming.Engine._PGS.PlayerProgress.CurrentRace == RaceType.MultiPlayer || IxlaVel.Gaming.Engine._PGS.PlayerProgress.CurrentRace == RaceType.GhostRace)
        {
            if (gameObject.tag == "MPlayer" || gameObject.tag == "Ghost")
            {
                IsMultiPlayerAI = true;
            }
        }
      
        
        car = GetComponent<UnityStandardAssets.Vehicles.Car.CarControllerN>();
        // Read before any SetSpeed call in FixedUpdate can lower the limit.
        OriginalSpeed = car.MaxSpeed;
        // Only the player car needs the UI objects; for AI and multiplayer cars the button fields
        // stay unset and SetControlRects is not called from here.
        if (!IsAI && !IsMultiPlayerAI)
        {
          
            
            LeftArrow = GameObject.Find("LeftArrow");
            RightArrow = GameObject.Find("RightArrow");

            LeftAccel = GameObject.Find("LeftAccel");
            RightAccel = GameObject.Find("RightAccel");

            LeftBrake = GameObject.Find("LeftBrake");
            RightBrake = GameObject.Find("RightBrake");
         
            SetControlRects();
            Player.GetComponent<Animation>().CrossFade(animations.Still.name, 0.5f);

            // Registers this component under the name "SetControl", matching the private method
            // below that rebuilds the rectangles.
            SingletonAuto<NotificationCentre>.Me.AddObserver(this,"SetControl");
        }

    }

    private void SetControl()
    {
        SetControlRects();
    }
    
    /// <summary>
    /// Shows or hides the button objects for the selected ControlPad layout and rebuilds the touch
    /// rectangles from the current screen size, so the rectangles only follow screen changes when
    /// this runs again. A layout not listed changes nothing, but preferences are still saved.
    /// </summary>
    private void SetControlRects()
    {
        switch (IxlaVel.Gaming.Engine._PGS.PlayerProgress.SelectedControls)
        {
            case ControlPad.Tilt_AutoAccel_Brake:
                LeftBrake.SetActive(true);
                RightBrake.SetActive(true);
                LeftAccel.SetActive(false);
                RightAccel.SetActive(false);
                LeftArrow.SetActive(false);
                RightArrow.SetActive(false);

                // Brake covers the whole width below the top 15%: on a 1920x1080 screen, y 162 to
                // 1080. The brake objects stay active with their renderers off, so the area works
                // without a visible button.
                rectBrake = new Rect(0, Screen.height * 0.15f, Screen.width, Screen.height * 0.85f);
                LeftBrake.GetComponent<Renderer>().enabled =false;
                RightBrake.GetComponent<Renderer>().enabled = false;

            break;

            case ControlPad.Tilt_Accel_Brake:
                // Each side is 48% wide with a 4% gap in the middle; at 1920 px wide the brake
                // spans x 0 to 921.6 and accel 998.4 to 1920, and a touch in the gap does neither.
                rectBrake = new Rect(0, Screen.height * 0.15f, Screen.width * 0.48f, Screen.height * 0.85f);
                rectAccel = new Rect(Screen.width - rectBrake.width, rectBrake.y, rectBrake.width, rectBrake.height);

                LeftBrake.SetActive(true);
                LeftBrake.GetComponent<Renderer>().enabled = true;
                RightBrake.SetActive(false);

                RightBrake.GetComponent<Renderer>().enabled = false;
                
                LeftAccel.SetActive(false);
                RightAccel.SetActive(true);

                LeftArrow.SetActive(false);
                RightArrow.SetActive(false);
            break;

            case ControlPad.Tilt_Accel_BrakeFlipped:
                // Mirror of the layout above: accel on the left, brake against the right edge.
                rectAccel = new Rect(0, Screen.height * 0.15f, Screen.width * 0.48f, Screen.height * 0.85f);
                rectBrake = new Rect(Screen.width - rectAccel.width, rectAccel.y, rectAccel.width, rectAccel.height);
                
                LeftBrake.SetActive(false);
                RightBrake.SetActive(true);
                LeftBrake.GetComponent<Renderer>().enabled = false;

                RightBrake.GetComponent<Renderer>().enabled = true;

                LeftAccel.SetActive(true);
                RightAccel.SetActive(false);

                LeftArrow.SetActive(false);
                RightArrow.SetActive(false);
                    
            break;

            case ControlPad.Steer_AutoAccel_Brake:

                // Arrows are 28% wide and cover the middle half of the height; on 1920x1080 each
                // is 537.6 by 540 px from y 270 to 810, and the right one starts at x 1382.4.
                rectLeftSteerArrow = new Rect(0, Screen.height * 0.25f, Screen.width * 0.28f, Screen.height * 0.50f);
                rectRightSteerArrow = new Rect(Screen.width - rectLeftSteerArrow.width, rectLeftSteerArrow.y, rectLeftSteerArrow.width, rectLeftSteerArrow.height);

                // 0.75 + 0.35 reaches past the bottom edge, so the brake band is the lower
                // quarter, starting where the arrows end; at 1080 px high it begins at y 810.
                rectBrake = new Rect(0, Screen.height*0.75f, Screen.width, Screen.height*0.35f);

                LeftBrake.SetActive(true);
                RightBrake.SetActive(true);
                LeftBrake.GetComponent<Renderer>().enabled = true;
                RightBrake.GetComponent<Renderer>().enabled = true;

                LeftAccel.SetActive(false);
                RightAccel.SetActive(false);

                LeftArrow.SetActive(true);
                RightArrow.SetActive(true);

            break;
        }
        
        // Runs after every layout switch, including the first one from Start.
        IxlaVel.Gaming.Engine._PGS.SavePlayerPreferences();
    }

    float h;
    float v;
    public bool IsBrake;
    private void FixedUpdate()
    {
        // No input is applied until the race start flag is set.
        if (!PlayerCalculations.IsReadyGo)
            return;

        // Re-read each step, so a tag that gains "ai" mid-race moves the car onto the AI path.
        if (gameObject.tag.ToLower().Contains("ai"))
        {
            IsAI = true;
        }
        

        if (!PlayerCalculations.IsRaceFinished)
        {
            if (!IsAI && !IsMultiPlayerAI)
            {




                // pass the input to the car!
                v = 0;


                // Only the last touch in the array decides postch, so with two fingers the later
                // one wins. A Canceled touch ends like a lifted finger, and with no touch left
                // postch is cleared.
                if (Input.touchCount > 0)
                {
                    foreach (Touch t in Input.touches)
                    {
                        switch (t.phase)
                        {
                            case TouchPhase.Began:
                                // y is flipped so postch shares the top-left origin of the
                                // rectangles.
                                postch = new Vector2(t.position.x, Screen.height - t.position.y);
                                postchBegan = postch;
                                postchEnded = invalidTouch;
                                break;

                            case TouchPhase.Canceled:
                            case TouchPhase.Ended:
                                postchBegan = invalidTouch;
                                postchEnded = new Vector2(t.position.x, Screen.height - t.position.y);
                                postch = invalidTouch;
                                break;


                            // Held and moving fingers are treated the same: only the current
                            // position matters.
                            case TouchPhase.Stationary:
                                postchBegan = invalidTouch;
                                postchEnded = invalidTouch;
                                postch = new Vector2(t.position.x, Screen.height - t.position.y);
                                break;

                            case TouchPhase.Moved:
                                postchBegan = invalidTouch;
                                postchEnded = invalidTouch;
                                postch = new Vector2(t.position.x, Screen.height - t.position.y);
                                break;
                        }
                    }
                }
                else
                    postch = invalidTouch;
               
                switch (IxlaVel.Gaming.Engine._PGS.PlayerProgress.SelectedControls)
                {
                    case ControlPad.Tilt_AutoAccel_Brake:
                      
                        // Tilt steering passes the accelerometer x value straight through as h,
                        // with no scaling or clamping here.
                        h = Input.acceleration.x;
                      

                        v = 1;

                        // Braking needs both mouse button 0 held and the last touch inside
                        // rectBrake; otherwise the car is on full throttle.
                        if (Input.GetMouseButton(0))
                        {
                            if (rectBrake.Contains(postch))
                                v = -1;
                        }
                        else
                            v = 1;
                        
                       break;


                    case ControlPad.Tilt_Accel_Brake:
                    case ControlPad.Tilt_Accel_BrakeFlipped:
                        h = Input.acceleration.x;
                        // The mode decides which side's object is tinted, since the flipped layout
                        // swaps them. Outside both rectangles v keeps the 0 set before the touch
                        // loop, so the car neither accelerates nor brakes.
                        if (rectAccel.Contains(postch))
                        {
                            if(IxlaVel.Gaming.Engine._PGS.PlayerProgress.SelectedControls == ControlPad.Tilt_Accel_Brake)
                                RightAccel.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                            else
                                LeftAccel.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                            
                            v = 1;
                        }
                        else if (rectBrake.Contains(postch))
                        {
                            if (IxlaVel.Gaming.Engine._PGS.PlayerProgress.SelectedControls == ControlPad.Tilt_Accel_Brake)
                                LeftBrake.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                            else
                                RightBrake.GetComponent<Renderer>().material.color  = new Color(1, 1, 1, 1);
                            v = -1;
                        }
                        else
                        {
                            // Only this branch dims both buttons back to half alpha.
                            if (IxlaVel.Gaming.Engine._PGS.PlayerProgress.SelectedControls == ControlPad.Tilt_Accel_Brake)
                            {
                                LeftBrake.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                                RightAccel.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                            }
                            else
                            {
                                RightBrake.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                                LeftAccel.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                            }
                        }
                        break;

                    case ControlPad.Steer_AutoAccel_Brake:
                        // Touches are read again here, and h and v are decided per touch, so the
                        // last touch overrides earlier ones; with no touch the car goes straight.
                        v = 1;
                        h = 0;
                        if (Input.touchCount > 0)
                        {
                            foreach (Touch t in Input.touches)
                            {
                                switch (t.phase)
                                {
                                    case TouchPhase.Began:
                                        postch = new Vector2(t.position.x, Screen.height - t.position.y);
                                        postchBegan = postch;
                                        postchEnded = invalidTouch;
                                        break;

                                    case TouchPhase.Canceled:
                                    case TouchPhase.Ended:
                                        postchBegan = invalidTouch;
                                        postchEnded = new Vector2(t.position.x, Screen.height - t.position.y);
                                        postch = invalidTouch;
                                        break;


                                    case TouchPhase.Stationary:
                                        postchBegan = invalidTouch;
                                        postchEnded = invalidTouch;
                                        postch = new Vector2(t.position.x, Screen.height - t.position.y);
                                        break;

                                    case TouchPhase.Moved:
                                        postchBegan = invalidTouch;
                                        postchEnded = invalidTouch;
                                        postch = new Vector2(t.position.x, Screen.height - t.position.y);
                                        break;
                                }

                                // Arrow touches give a fixed h of ±0.5, which meets the 0.5
                                // threshold below, so arrow steering always triggers the 80% speed
                                // cap and the backlight glow.
                                if (rectLeftSteerArrow.Contains(postch))
                                {
                                    LeftArrow.GetComponent<Renderer>().material .color = new Color(1, 1, 1, 1);
                                    h = -0.5f;
                                }
                                else if (rectRightSteerArrow.Contains(postch))
                                {
                                    RightArrow.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                                    h = 0.5f;
                                }
                                else
                                {
                                    h = 0;
                                    RightArrow.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                                    LeftArrow.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                                }
                                // v is decided per touch like h, so a later touch outside the band
                                // cancels braking from an earlier one.
                                if (rectBrake.Contains(postch))
                                {
                                    Debug.Log("Brake");
                                    LeftBrake.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                                    RightBrake.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                                    v = -1;
                                }
                                else
                                {
                                    v = 1;
                                    LeftBrake.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                                    RightBrake.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
                                }
                            }
                        }
                        break;
                }

                
                // alpha is shared by the brake fade and the steering glow, so its value carries
                // over between them.
                bool IsLightOn = false;
                
                // Braking fades the backlight in at 5 per second; with a 0.02 s physics step alpha
                // rises 0.1 per step and reaches 1 after ten steps.
                if(v < 0)
                {
                    if (alpha < 1)
                        alpha += Time.deltaTime * 5;

                    IsLightOn = true;
                    Color col = new Color(0.501960814f, 0.501960814f, 0.501960814f, alpha);
                    BackLight.GetComponent<Renderer>().material.SetColor("_TintColor", col);

                }
                else
                {
                    // Alpha is reset only when not steering hard; the backlight is still blanked
                    // this step, and the steering block below may tint it again.
                    if (Mathf.Abs(h) < 0.5f)
                        alpha = 0;

                    Color col = new Color(0.501960814f, 0.501960814f, 0.501960814f, 0);
                    BackLight.GetComponent<Renderer>().material.SetColor("_TintColor", col);
                }

                // Speed limits are left alone while braking. Otherwise, turning hard lowers the
                // limit, and going straight restores the full limit only when the car is off
                // grass; on grass the limit is left as it is.
                if (!IsLightOn)
                {
                    if (Mathf.Abs(h) >= 0.5f)
                    {
                        // With a MaxSpeed of 50 read in Start, the limit becomes 40 while |h| is
                        // at least 0.5.
                        car.SetSpeed(OriginalSpeed * 0.8f);

                        // The check comes before the add, so at 0.1 per step alpha goes 0, 0.1,
                        // 0.2, 0.3 and stops; a higher alpha left from braking is kept.
                        if (alpha < 0.25f)
                            alpha += Time.deltaTime *5;

                        Color col = new Color(0.501960814f, 0.501960814f, 0.501960814f, alpha);
                        BackLight.GetComponent<Renderer>().material.SetColor("_TintColor", col);
                        
                    }
                    else 
                        if(!car.IsOnGrass)
                            car.SetSpeed(OriginalSpeed);
                }



                // v is passed as both the second and third argument, and the last argument is 0.
                car.Move(h, v, v, 0f);
                
                // A ±0.05 dead zone keeps small tilt readings on the Still animation; the
                // crossfade is requested every physics step.
                if (h > 0.05f)
                {
                    Player.GetComponent<Animation>().CrossFade(animations.right.name, 0.5f);
                }
                else
                    if (h < -0.05f)
                    {
                        Player.GetComponent<Animation>().CrossFade(animations.left.name, 0.5f);
                    }
                    else
                    {
                        Player.GetComponent<Animation>().CrossFade(animations.Still.name, 0.5f);
                    }
            }
            else    // For AI
            {
               
                // Plain AI drives straight at full throttle, or with -1 while the public IsBrake
                // flag is set; multiplayer and ghost cars get no Move call here.
                if(!IsMultiPlayerAI)
                {
                    v = 1;
                    if (! IsBrake)
                        car.Move(0, v, v, 0f);
                    else
                        car.Move(0, -1, -1, 0f);
                }
            }
        }
        else    // If Race is finished
        {
            
            // On the first finished step v is 0 and ApplyBrakes is scheduled one second later;
            // isInvoked stops it being scheduled again, so the car coasts for a second and then
            // brakes with -1.
            if (IsApplybrakes)
                v = -1;
            else
            {
                v = 0;
                if (!isInvoked)
                    Invoke("ApplyBrakes",1f);
                isInvoked = true;
            }

            // Marks the car as AI here and in RacerCalculations, and clears IsMultiPlayerAI.
            IsAI = true;
            
            gameObject.GetComponent<RacerCalculations>().IsAI=true;
            
            // Stops any coroutine of that name started on this component, then blanks the
            // backlight.
            StopCoroutine("IncreaseOrDecreaseBacklightAlpha");
            Color col = new Color(0.501960814f, 0.501960814f, 0.501960814f, 0);
            BackLight.GetComponent<Renderer>().material.SetColor("_TintColor", col);
            IsBackLightOn = false;
            IsMultiPlayerAI = false;

            // Below 1 unit per second the rigidbody turns kinematic, which freezes it, and Move is
            // no longer called.
            if (GetComponent<Rigidbody>().velocity.magnitude > 1) // Checks if the velocity vector is above some threshold
            {
                car.Move(0, v, v, 0f);            
            }
            else
            {
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }
    }

    /// <summary>
    /// Last touch position in top-left-origin pixels, or invalidTouch when no finger is down.
    /// </summary>
    Vector2 postch;
    Vector2 postchBegan;
    Vector2 postchEnded;

    bool IsBackLightOn = false;
    float alpha = 0;


    /// <summary>
    /// Set by ApplyBrakes through Invoke after the race ends; it switches the finishing car from
    /// coasting to braking.
    /// </summary>
    bool IsApplybrakes = false;
    bool isInvoked = false;

    void ApplyBrakes()
    {
        IsApplybrakes = true;
    }
}
