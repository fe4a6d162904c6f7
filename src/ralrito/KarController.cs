/*
 * Drives a car built on an EVP.VehicleController that it adds and configures at runtime, and
 * layers an engine, gearbox, turbo, nitrous and sound model on top. CarControllerInit must run
 * first, since it fills default gears, derives torque, creates the audio sources and adds the
 * vehicle controller that FixedUpdate reads without a null check. Each physics step turns the
 * driven wheels' angular velocity into WheelRPM, then into engine RPM through the current gear,
 * picks gears from that RPM, and writes a torque-shaped maxDriveForce back to the vehicle
 * controller. Engine, turbo, nitrous and tire sounds follow the same RPM, throttle and slip
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ralrito
{
    public class KarController : MonoBehaviour
    {
        public Core core;

        /// <summary>
        /// Clip properties read through core on every access, so core must be assigned before any
        /// of them is used.
        /// </summary>
        public AudioClip engineStartClip { get { return core.engineStartClip; } }
        public AudioClip engineClipOn { get { return core.engineClipOn; } }

        public AudioClip engineClipOff { get { return core.engineClipOff; } }

        public AudioClip engineClipIdle { get { return core.engineClipIdle; } }

        private AudioClip[] gearShiftingClips { get { return core.gearShiftingClips; } }

        private AudioClip[] crashClips { get { return core.crashClips; } }

        private AudioClip reversingClip { get { return core.reversingClip; } }

        private AudioClip windClip { get { return core.windClip; } }

        private AudioClip brakeClip { get { return core.brakeClip; } }

        private AudioClip NOSClip { get { return core.NOSClip; } }

        private AudioClip turboClip { get { return core.turboClip; } }

        private AudioClip blowClip { get { return core.turboClip; } }

        public enum CarDriveType
        {
            FrontWheelDrive,
            RearWheelDrive,
            FourWheelDrive
        }

        public enum SpeedType
        {
            MPH,
            KPH
        }

        public MeshCollider BodyCollider;
        public CarDriveType m_CarDriveType;
        public SpeedType Speedtype;

        public Vector3 CenterOfMass = Vector3.zero;

        /// <summary>
        /// Gear ratios indexed by CurrentGear; the defaults run from 3.2 down to 0.9, lowest gear
        /// first, and index 0 also serves reverse because negative throttle forces gear 0.
        /// </summary>
        public List<float> Gears = new List<float>();

        /// <summary>
        /// Multiplies every gear ratio, both when deriving engine RPM from wheel speed and when
        /// scaling drive force.
        /// </summary>
        public float FinalGear = 4f;

        public Vector3 AngularSpeed;

        public int CurrentGear;

        public float EngineRPM;
        public float RawEngineRPM;
        /// <summary>
        /// Added to the RPM derived from wheel speed and used as its lower clamp, so a stopped car
        /// reads 1285.
        /// </summary>
        public float IdleRPM = 1285f;
        /// <summary>
        /// Past this value AdjustEngineTorque removes all drive force; RawEngineRPM is clamped 50
        /// above it so the cut can trigger.
        /// </summary>
        public float MaxEngineRPM;

        public float HorsePower;
        public float NewtonTorque;
        public float CurrentTorque;
        public float MaxTorqueRPM = 4200f;
        /// <summary>
        /// Scales the sine input in AdjustEngineTorque; left at 0, the torque factor stays on its
        /// 0.65 floor.
        /// </summary>
        public float TorqueCurve;

        public bool ManualTransmission = false;

        /// <summary>
        /// Upshift happens above this RPM; downshift happens when the next lower gear would read
        /// under this value divided by 1.5 (3333 at 5000).
        /// </summary>
        public float AutoShiftPoint = 5000f;

        public bool isTurbo;
        public float turboPsi;
        public float TurboLagRPM = 3000f;
        public float maxTurboPsi = 15f;

        public float NosInput;
        public bool hasNOS;
        /// <summary>
        /// NoS drains at 25 per second while boosting; NoSRegenerateTime counts seconds since the
        /// last boost, and refilling waits until it passes 3.
        /// </summary>
        private float NoSConsumption = 25f, NoSRegenerateTime = 10f;
        public float NoS = 100f;

        /// <summary>
        /// RPM the engine would show one gear lower, refreshed each step by CalLastGearRPM and used
        /// for both downshift checks.
        /// </summary>
        public float PreviousGearRPM;

        public float BrakePower = 250f;
        public float BrakeBalance = 0.5f;

        public float SpeedMPH;

        public float Downforce = 100f;

        private float SkidRatio;
        private float OffRoadSpeed;

        [Range(-1.0f, 1.0f)]
        public float FrontGrip = 0.2f;
        [Range(0.0f, 8.0f)]
        public float RearGrip = 0.2f;
        public float GripRatio = 0.5f;
        public float MinSlip = 1f;

        private float skidRatioChangeRate = 40f;
        private float offroadSpeedChangeRate = 20f;
        private float OffRoadCutoutSpeed = 0.02f;

        [HideInInspector]
        public float WheelRPM;

        [Range(0.0f, 1.0f)]
        public float SteerAssistRatio = 0.1f;

        [Range(5.0f, 40.0f)]
        public float maxSteeringAngle = 15f;

        public float antiRollFrontHorizontal = 5000f;
        public float antiRollRearHorizontal = 5000f;

        public bool isPause;
        public bool IsReversing;

        public float skidMinSlip = 2f;
        public float skidMaxSlip = 7f;

        [Range(0.0f, 3.0f)]
        public float skidMinPitch = 0.9f;

        [Range(0.0f, 3.0f)]
        public float skidMaxPitch = 0.8f;

        [Range(0.0f, 1.0f)]
        public float skidMaxVolume = 0.75f;

        public float offroadMinSpeed = 1f;
        public float offroadMaxSpeed = 20f;

        [Range(0.0f, 3.0f)]
        public float offroadMinPitch = 0.3f;

        [Range(0.0f, 3.0f)]
        public float offroadMaxPitch = 2.5f;

        [Range(0.0f, 1.0f)]
        public float offroadMinVolume = 0.3f;

        [Range(0.0f, 1.0f)]
        public float offroadMaxVolume = 0.6f;

        public float bumpMinForceDelta = 2000f;
        public float bumpMaxForceDelta = 18000f;

        [Range(0.0f, 1.0f)]
        public float bumpMinVolume = 0.2f;

        [Range(0.0f, 1.0f)]
        public float bumpMaxVolume = 0.6f;

        public Rigidbody RigidBody;

        public float antiRollVertical;

        public float minEngineSoundPitch = 0.25f;
        public float maxEngineSoundPitch = 1.3f;

        public float minEngineSoundVolume = 0.01f;
        public float maxEngineSoundVolume = 0.05f;

        [Space(5)]
        public AudioClip bumpAudioClip;
        private AudioSource engineStartSound;
        internal AudioSource engineSoundOn;

        private AudioSource engineSoundOff;

        private AudioSource engineSoundIdle;

        private AudioSource gearShiftingSound;
        public float EngineSoundType;
        private AudioSource crashSound;

        private AudioSource reversingSound;

        private AudioSource windSound;

        private AudioSource brakeSound;

        private AudioSource NOSSound;

        private AudioSource turboSound;

        private AudioSource blowSound;

        private AudioSource TireSlipSound;

        private AudioSource DirtTireSound;

        private AudioSource ImpactSound;

        public List<WheelCollider> WheelColliders = new List<WheelCollider>();
        /// <summary>
        /// Four slots each, in the same slot order as the vehicle controller wheels, where even
        /// slots are front and odd slots rear.
        /// </summary>
        public GameObject[] WheelMeshes = new GameObject[4];
        public GameObject[] TireMeshes = new GameObject[4];
        public GameObject[] BrakeMeshes = new GameObject[4];

        public EVP.VehicleController Vehiclecontroller;

        /// <summary>
        /// Must run once before physics steps start; each call adds another vehicle controller
        /// component through AddComponent.
        /// </summary>
        public void CarControllerInit()
        {
            // Default ratios are appended after any existing entries, so a list holding two ratios
            // ends up with six.
            if (Gears.Count < 3)
            {
                Gears.Add(3.2f);
                Gears.Add(1.7f);
                Gears.Add(1.1f);
                Gears.Add(0.9f);
            }

            RigidBody.centerOfMass = CenterOfMass;

            //Define newton torque.
            if (MaxTorqueRPM > 0 && HorsePower > 0)
            {
                // Power-to-torque relation, with 0.7457 turning horsepower into kilowatts: 300 hp
                // peaking at 4200 rpm gives 9548*300*0.7457/4200 ≈ 508.6.
                NewtonTorque = 9548 * HorsePower * 0.7457f / MaxTorqueRPM;
            }
            else
            {
                // With either value zero or negative, NewtonTorque keeps whatever it already held
                // and only the torque peak RPM is restored.
                MaxTorqueRPM = 4200.0f;
            }

            SoundsInitialize();

            //Setup Vehicle Controllers
            AddVehicleController();
        }

        public void AddVehicleController()
        {
            // The wheels array gets four fresh entries before SetVehicleController writes to slots
            // 0 to 3.
            Vehiclecontroller = this.gameObject.AddComponent<EVP.VehicleController>();

            Vehiclecontroller.wheels = new EVP.Wheel[4];
            for (int i = 0; i < Vehiclecontroller.wheels.Length; i++)
            {
                Vehiclecontroller.wheels[i] = new EVP.Wheel();
            }

            SetVehicleController();

            Vehiclecontroller.disallowRuntimeChanges = false;
            Vehiclecontroller.enabled = true;
        }

        private void VehicleSpeed()
        {
            // Scales controller speed by 2.237, so a speed of 20 becomes 44.74.
            SpeedMPH = Vehiclecontroller.speed * 2.237f;
        }

        public void PauseCar()
        {
            // Position and rotation are frozen, so the car neither moves nor turns while paused.
            RigidBody.constraints = RigidbodyConstraints.FreezeAll;

            isPause = true;
        }
        /// <summary>
        /// Setting None also clears any constraints placed on the rigidbody elsewhere, not only
        /// those PauseCar added.
        /// </summary>
        public void UnpauseCar()
        {
            RigidBody.constraints = RigidbodyConstraints.None;
            isPause = false;
        }

        /// <summary>
        /// Order matters: engine sound uses RPM from the previous step because UpdateRPM runs after
        /// it, gear choice uses PreviousGearRPM refreshed just before, and torque is computed last
        /// from the chosen gear.
        /// </summary>
        void FixedUpdate()
        {
            //Update the wheel position and orientation
            UpdateWheels();

            Turbo(Vehiclecontroller.throttleInput);
            NOS(NosInput, Vehiclecontroller.throttleInput);

            //Apply the audio based on the Workds rpm
            ApplyEngineSound(EngineRPM, Mathf.Abs(Vehiclecontroller.throttleInput));

            //Update the RPM of the engine
            UpdateRPM();

            VehicleSpeed();

            CalLastGearRPM();

            AutoGearChange();

            AdjustEngineTorque();

            ApplyTireSound();
        }

        private void AdjustEngineTorque()
        {
            if (Vehiclecontroller == null)
                return;

            // Rev limiter: once raw RPM passes MaxEngineRPM the controller gets no drive force for
            // this step.
            if (RawEngineRPM > MaxEngineRPM)
            {
                Vehiclecontroller.maxDriveForce = 0;
                return;
            }
            // Torque factor is a sine of RPM relative to the torque peak, held within 0.65 to 1:
            // with TorqueCurve 1.5708 and MaxTorqueRPM 4200, 4200 rpm gives sin(1.5708) = 1, while
            // 1285 rpm gives sin(0.48) ≈ 0.46, raised to 0.65.
            var adjust = Mathf.Clamp(Mathf.Sin(EngineRPM / MaxTorqueRPM * TorqueCurve), 0.65f, 1f);

            CurrentTorque = NewtonTorque * adjust;

            // Force scales with throttle magnitude and the overall ratio: full throttle, torque
            // 508.6, ratio 3.2 and FinalGear 4 give 508.6*12.8 ≈ 6510; reverse throttle counts the
            // same as forward.
            Vehiclecontroller.maxDriveForce = Mathf.Abs(Vehiclecontroller.throttleInput) * CurrentTorque * (Gears[CurrentGear] * FinalGear);
        }

        /// <summary>
        /// Slots 0 and 2 steer and slots 1 and 3 take the handbrake, so WheelMeshes, BrakeMeshes
        /// and WheelColliders must list the front wheels at even indices and the rear wheels at odd
        /// ones.
        /// </summary>
        public void SetVehicleController()
        {
            Vehiclecontroller.maxSteerAngle = maxSteeringAngle;

            Vehiclecontroller.wheels[0].steer = Vehiclecontroller.wheels[2].steer = true;

            Vehiclecontroller.wheels[0].brake = Vehiclecontroller.wheels[1].brake = Vehiclecontroller.wheels[2].brake = Vehiclecontroller.wheels[3].brake = true;

            Vehiclecontroller.wheels[1].handbrake = Vehiclecontroller.wheels[3].handbrake = true;

            // Equal grips of 0.2 give friction 0.2 and balance 0.5; raising FrontGrip shifts the
            // balance toward the front.
            Vehiclecontroller.tireFriction = (FrontGrip + RearGrip) / 2;

            Vehiclecontroller.tireFrictionBalance = FrontGrip / (FrontGrip + RearGrip);

            Vehiclecontroller.maxBrakeForce = BrakePower;

            // Drive flags are only ever set to true here, and four-wheel drive leaves the
            // controller's existing driveBalance as it was.
            switch (m_CarDriveType)
            {
                case CarDriveType.FrontWheelDrive:
                    Vehiclecontroller.wheels[0].drive = Vehiclecontroller.wheels[2].drive = true;
                    Vehiclecontroller.driveBalance = 1;
                    break;
                case CarDriveType.RearWheelDrive:
                    Vehiclecontroller.wheels[1].drive = Vehiclecontroller.wheels[3].drive = true;
                    Vehiclecontroller.driveBalance = 0;
                    break;
                case CarDriveType.FourWheelDrive:
                    Vehiclecontroller.wheels[0].drive = Vehiclecontroller.wheels[1].drive = Vehiclecontroller.wheels[2].drive = Vehiclecontroller.wheels[3].drive = true;
                    break;
            }

            // WheelColliders must hold at least four entries, because it is indexed 0 to 3 before
            // each null check.
            for (int i = 0; i < Vehiclecontroller.wheels.Length; i++)
            {
                if (i == 0 || i == 2)
                {
                    if (WheelMeshes[i] != null)
                        Vehiclecontroller.wheels[i].wheelTransform = WheelMeshes[i].transform;

                    if (BrakeMeshes[i] != null)
                        Vehiclecontroller.wheels[i].caliperTransform = BrakeMeshes[i].transform;

                    if (WheelColliders[i] != null)
                    {
                        Vehiclecontroller.wheels[i].wheelCollider = WheelColliders[i];
                    }
                }

                else

                {
                    if (WheelMeshes[i] != null)
                        Vehiclecontroller.wheels[i].wheelTransform = WheelMeshes[i].transform;


                    if (BrakeMeshes[i] != null)
                        Vehiclecontroller.wheels[i].caliperTransform = BrakeMeshes[i].transform;

                    if (WheelColliders[i] != null)
                    {
                        Vehiclecontroller.wheels[i].wheelCollider = WheelColliders[i];
                    }
                }
            }
        }

        /// <summary>
        /// Engine, wind, brake and tire sources are always created; the nitrous and turbo sources
        /// are created only when those features are enabled, and Turbo and NOS create them later if
        /// they are missing.
        /// </summary>
        private void SoundsInitialize()
        {
            engineSoundOn = RCC_CreateAudioSource.NewAudioSource(gameObject, "Engine Sound On AudioSource", 5, 100, 0, engineClipOn, true, true, false);
            engineSoundOff = RCC_CreateAudioSource.NewAudioSource(gameObject, "Engine Sound Off AudioSource", 5, 100, 0, engineClipOff, true, true, false);
            engineSoundIdle = RCC_CreateAudioSource.NewAudioSource(gameObject, "Engine Sound Idle AudioSource", 5, 100, 0, engineClipIdle, true, true, false);
            reversingSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Reverse Sound AudioSource", 1, 10, 0, reversingClip, true, false, false);
            windSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Wind Sound AudioSource", 1, 10, 0, windClip, true, true, false);
            brakeSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Brake Sound AudioSource", 1, 10, 0, brakeClip, true, true, false);

            TireSlipSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Tire Slip AudioSource", 5, 100, 0, core.TireSlipClip, true, true, false);
            DirtTireSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Dirt Tire AudioSource", 5, 100, 0, core.TireDirtClip, true, true, false);
            ImpactSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Brake Sound AudioSource", 1, 10, 0, core.ImpactSoundClip, true, true, false);

            if (hasNOS)
                NOSSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "NOS Sound AudioSource", 5, 10, 1f, NOSClip, true, false, false);

            // One blow source serves both nitrous and turbo; its clip is chosen at the moment it
            // plays.
            if (hasNOS || isTurbo)
                blowSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "NOS Blow", 1, 10, 1f, null, false, false, false);

            if (isTurbo)
            {
                turboSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Turbo Sound AudioSource", .1f, .5f, 0, turboClip, true, true, false);
                RCC_CreateAudioSource.NewHighPassFilter(turboSound, 10000, 10);
            }
        }

        /// <summary>
        /// Manual upshift only; in automatic mode AutoGearChange raises the gear instead.
        /// </summary>
        public void ShiftUp()
        {
            if (ManualTransmission && CurrentGear < Gears.Count - 1)
            {
                CurrentGear++;
            }
        }

        /// <summary>
        /// Works in both modes and refuses a downshift that would put the engine at or above
        /// MaxEngineRPM.
        /// </summary>
        public void DownShift()
        {
            if (PreviousGearRPM < MaxEngineRPM && CurrentGear > 0)
            {
                CurrentGear--;
            }
        }
        private void CalLastGearRPM()
        {
            if (CurrentGear > 0)
            {
                // Example: 4000 rpm in ratio 1.7 with 3.2 below gives 4000*3.2/1.7 ≈ 7529.
                PreviousGearRPM = EngineRPM * (Gears[CurrentGear - 1] / Gears[CurrentGear]);
            }
            else
            {
                PreviousGearRPM = 0f;
            }
        }
        private void AutoGearChange()
        {
            // Negative throttle snaps to gear 0 before the manual check, so this also applies in
            // manual mode.
            if (Vehiclecontroller.throttleInput < 0)
            {
                CurrentGear = 0;
            }

            if (ManualTransmission)
            {
                return;
            }
            //Downshift if the gear is gonna be over rev
            if (CurrentGear > 0 && PreviousGearRPM < AutoShiftPoint / 1.5)
            {
                // With AutoShiftPoint 5000 the threshold is 3333: gear 1 at 1700 rpm gives
                // 1700*3.2/1.7 = 3200, so the car drops to gear 0.
                DownShift();
            }

            // Upshifts at most one gear per physics step, even if RPM stays above the shift point.
            if (EngineRPM > AutoShiftPoint && CurrentGear < Gears.Count - 1)
            {
                CurrentGear++;
            }
        }
        /// <summary>
        /// Boost follows RPM relative to TurboLagRPM and never drops below 4 psi before throttle
        /// scaling: max 15 and lag 3000 give 7.5 at 1500 rpm and 15 from 3000 rpm up, halved at
        /// half throttle; negative throttle gives negative boost.
        /// </summary>
        private void Turbo(float accel)
        {
            if (!isTurbo)
            {
                return;
            }

            if (!turboSound)
            {
                turboSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Turbo Sound AudioSource", .1f, .5f, 0, turboClip, true, true, false);
                RCC_CreateAudioSource.NewHighPassFilter(turboSound, 10000, 10);
            }

            turboPsi = Mathf.Clamp(maxTurboPsi * (EngineRPM / TurboLagRPM), 4f, maxTurboPsi) * accel;
            // Volume eases toward psi/30, so a full 15 psi aims at 0.5; pitch is first clamped to
            // 2..3 and then eased toward psi/15.
            turboSound.volume = Mathf.Lerp(turboSound.volume, (turboPsi / 30), Time.deltaTime * 5f);
            turboSound.pitch = Mathf.Lerp(Mathf.Clamp(turboSound.pitch, 2f, 3f), (turboPsi / 30) * 2, Time.deltaTime * 5f);
        }

        /// <summary>
        /// Boost needs nitrous input above 1.5, throttle of at least 0.8 and more than 5 units
        /// left.
        /// </summary>
        private void NOS(float nitrous, float accel)
        {
            if (!hasNOS)
                return;

            if (!NOSSound)
                NOSSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "NOS Sound AudioSource", 5, 10, 1f, NOSClip, true, false, false);

            if (!blowSound)
                blowSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "NOS Blow", 1, 10, 1f, null, false, false, false);

            if (nitrous > 1.5f && accel >= 0.8f && NoS > 5f)
            {
                // At 25 per second, a full 100 lasts about 3.8 s before reaching the 5-unit floor.
                NoS -= NoSConsumption * Time.deltaTime;
                NoSRegenerateTime = 0f;

                if (!NOSSound.isPlaying)
                    NOSSound.Play();
            }
            else
            {
                // Refilling starts 3 s after boosting stops, at 25/1.5 ≈ 16.7 per second, so going
                // from 5 back to 100 takes about 5.7 s more; the last step can overshoot 100
                // slightly.
                if (NoS < 100f && NoSRegenerateTime > 3f)
                    NoS += (NoSConsumption / 1.5f) * Time.deltaTime;

                NoSRegenerateTime += Time.deltaTime;

                // The boost loop stops on the first step without boost, and a random blowout clip
                // from core plays once.
                if (NOSSound.isPlaying)
                {
                    NOSSound.Stop();
                    blowSound.clip = core.blowoutClip[UnityEngine.Random.Range(0, core.blowoutClip.Length)];
                    blowSound.Play();
                }
            }
        }

        private void UpdateRPM()
        {
            // Uses WheelRPM from the previous step, since WheelRPM is refreshed below: WheelRPM
            // 300 in ratio 1.1 with FinalGear 4 gives 300*4.4 + 1285 = 2605.
            RawEngineRPM = Mathf.Clamp((WheelRPM * Gears[CurrentGear] * FinalGear) + IdleRPM, IdleRPM, MaxEngineRPM + 50);

            // A lerp factor of 1 makes EngineRPM equal to RawEngineRPM.
            EngineRPM = Mathf.Lerp(EngineRPM, RawEngineRPM, 1f);

            // Only the driven wheels are averaged, and the absolute value keeps reverse rotation
            // positive.
            switch (m_CarDriveType)
            {
                case CarDriveType.FrontWheelDrive:
                    WheelRPM = Mathf.Abs(((Vehiclecontroller.wheelData[0].angularVelocity + Vehiclecontroller.wheelData[2].angularVelocity) / 2f) * EVP.VehicleController.WToRpm);
                    break;
                case CarDriveType.RearWheelDrive:
                    WheelRPM = Mathf.Abs(((Vehiclecontroller.wheelData[1].angularVelocity + Vehiclecontroller.wheelData[3].angularVelocity) / 2f) * EVP.VehicleController.WToRpm);
                    break;
                case CarDriveType.FourWheelDrive:
                    WheelRPM = Mathf.Abs(((Vehiclecontroller.wheelData[0].angularVelocity + Vehiclecontroller.wheelData[1].angularVelocity + Vehiclecontroller.wheelData[2].angularVelocity + Vehiclecontroller.wheelData[3].angularVelocity) / 4f) * EVP.VehicleController.WToRpm);
                    break;
            }
        }

        /// <summary>
        /// Tire meshes take their position from the collider pose but their rotation from the
        /// matching wheel mesh, so WheelMeshes[i] must be set wherever TireMeshes[i] is.
        /// </summary>
        private void UpdateWheels()
        {
            for (var i = 0; i < TireMeshes.Length; i++)
            {
                if (TireMeshes[i] != null)
                {
                    Quaternion quat;
                    Vector3 position;
                    WheelColliders[i].GetWorldPose(out position,out quat );

                    TireMeshes[i].transform.position = position;
                    TireMeshes[i].transform.rotation = WheelMeshes[i].transform.rotation;
                }
            }
        }

        /// <summary>
        /// Outside race mode the three engine loops fade their pitch toward zero and stop once all
        /// three reach 0.1 or below; in race mode any stopped loop is restarted.
        /// </summary>
        private void ApplyEngineSound(float CurrentRPM, float accel)
        {
            if (core.gamemode != Core.GameMode.Race)
            {
                engineSoundOn.pitch = Mathf.Lerp(engineSoundOn.pitch, 0f, Time.deltaTime * 50f);
                engineSoundOff.pitch = Mathf.Lerp(engineSoundOff.pitch, 0f, Time.deltaTime * 50f);
                engineSoundIdle.pitch = Mathf.Lerp(engineSoundIdle.pitch, 0f, Time.deltaTime * 50f);

                if (engineSoundOn.pitch <= .1f && engineSoundOff.pitch <= .1f && engineSoundIdle.pitch <= .1f)
                {
                    engineSoundOn.Stop();
                    engineSoundOff.Stop();
                    engineSoundIdle.Stop();

                    return;
                }
            }
            else
            {
                if (!engineSoundOn.isPlaying)
                    engineSoundOn.Play();

                if (!engineSoundOff.isPlaying)
                    engineSoundOff.Play();

                if (!engineSoundIdle.isPlaying)
                    engineSoundIdle.Play();
            }

            if (engineSoundOn)
            {
                engineSoundOn.volume = accel;
                // Pitch target maps RPM over 0..7000 onto the min..max pitch, with the lerp
                // clamping the ratio: 3500 rpm gives 0.25 + 0.5*1.05 = 0.775.
                engineSoundOn.pitch = Mathf.Lerp(engineSoundOn.pitch, Mathf.Lerp(minEngineSoundPitch, maxEngineSoundPitch, EngineRPM / 7000), Time.deltaTime * 50f);
            }

            if (engineSoundOff)
            {
                // The off-throttle loop takes whatever volume throttle and idle leave; it reads
                // the idle volume from the previous step because idle is updated below.
                engineSoundOff.volume = 1f - accel - engineSoundIdle.volume;
                engineSoundOff.pitch = Mathf.Lerp(engineSoundOff.pitch, Mathf.Lerp(minEngineSoundPitch, maxEngineSoundPitch, EngineRPM / 7000), Time.deltaTime * 50f);
            }

            if (engineSoundIdle)
            {
                // Idle volume rises from 0.01 to 0.05 as RPM approaches MaxEngineRPM.
                engineSoundIdle.volume = Mathf.Lerp(minEngineSoundVolume, maxEngineSoundVolume, EngineRPM / MaxEngineRPM);
                engineSoundIdle.pitch = Mathf.Lerp(engineSoundIdle.pitch, Mathf.Lerp(minEngineSoundPitch, maxEngineSoundPitch, EngineRPM / 7000), Time.deltaTime * 50f);
            }
        }

        /// <summary>
        /// Only wheels on a surface with no ground material or with surfaceType 0 feed the skid
        /// sum; other grounded wheels count toward off-road totals instead.
        /// </summary>
        private void ApplyTireSound()
        {
            float skidSum = 0f;

            float offroadSpeedSum = 0f;
            int offroadWheels = 0;

            float minSlip = 2f;
            float maxSlip = 7f;
            float slipMinPitch = 1f;
            float slipMaxPitch = 1.2f;
            float slipMaxVolume = 0.9f;

            foreach (EVP.WheelData eachWheel in Vehiclecontroller.wheelData)
            {
                if (eachWheel.groundMaterial == null || eachWheel.groundMaterial.surfaceType == 0)
                {
                    // Each wheel adds 0 to 1 as its slip goes from 2 to 7, so two wheels at 4.5
                    // add 0.5 each, for a sum of 1.
                    skidSum += Mathf.InverseLerp(minSlip, maxSlip, eachWheel.combinedTireSlip);
                }

                else if (eachWheel.grounded)
                {
                    offroadSpeedSum += eachWheel.velocity.magnitude + Mathf.Abs(eachWheel.tireSlip.y);

                    offroadWheels++;
                }
            }

            // Eased at 40 times deltaTime, so a 0.02 s step closes 80% of the gap.
            SkidRatio = Mathf.Lerp(SkidRatio, skidSum, skidRatioChangeRate * Time.deltaTime);

            // Pitch runs from 1 to 1.2 and volume from 0 to 0.9; the lerps clamp the ratio at 1.
            ProcessContinuousAudio(TireSlipSound, SkidRatio, slipMinPitch, slipMaxPitch, 0f, slipMaxVolume);
        }

        /// <summary>
        /// Sets pitch and volume from a 0..1 ratio, starts playback only on an active and enabled
        /// source, and forces looping.
        /// </summary>
        private void ProcessContinuousAudio(AudioSource audio, float ratio, float minPitch, float maxPitch, float minVolume, float maxVolume)
        {
            if (audio == null)
                return;

            audio.pitch = Mathf.Lerp(minPitch, maxPitch, ratio);
            audio.volume = Mathf.Lerp(minVolume, maxVolume, ratio);

            if (!audio.isPlaying && audio.isActiveAndEnabled)
                audio.Play();

            audio.loop = true;
        }
    }
}
