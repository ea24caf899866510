/*
 * Debug helper that sits beside a DeformableTerrain and lets a developer fire one terrain
 * operation at a time and visualise per-sample state. Start subscribes to the terrain's
 * initialized event, and OnTerrainInitialized caches the size and neighbour data and allocates
 * per-sample buffers. Update and FixedUpdate do nothing until that has run, and OnGUI and
 * OnDrawGizmos check the terrain's own IsInitialized. ExecuteSelectedAction only raises a flag;
 * the next FixedUpdate clears it and runs the chosen ActionType against CurrentSampleX/Z, passing
 * the Manager's pending particle data where particles are created or cut. Update moves the
 * selected sample with the arrow keys and periodically logs terrain plus particle volume, while
 * OnDrawGizmos draws boxes, rays and bounds according to the inspector toggles.
 */
using Obi;
using System;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(DeformableTerrain))]
    public class DebugUtils : MonoBehaviour
    {
        /// <summary>
        /// Chooses the branch that FixedUpdate's switch runs once per ExecuteSelectedAction call;
        /// most branches act on the sample at CurrentSampleX/Z.
        /// </summary>
        public enum ActionType
        {
            // for now, we are only using the terrain's samples
            CREATE_RANDOM_PARTICLE,
            CREATE_PARTICLES,
            CREATE_FAKE_PARTICLE,
            SET_HEIGHT,
            SET_HEIGHT_OFFSET,
            SET_HEIGHT_AND_ERODE,
            MERGE_PARTICLE,
            CUT,
            CUT_ALL,
            ERODE,
            ERODE_ALL,
            MOVE_FAKE_PARTICLE_TO_LOWEST_POSITION_ON_SAMPLE,
        }

        /// <summary>
        /// Chooses how DrawDiscreteMesh colours samples other than the highlighted current one. The
        /// status modes pick drawSampleStatusColor or sampleBaseColor. ACCUMULATED_CUT and
        /// COMPACTION_LEVEL map a per-sample value through a gradient.
        /// </summary>
        public enum DiscreteDrawMode
        {
            ACTIVE_SAMPLES,
            BLOCKED_SAMPLES,
            NEEDS_EROSION_CHECK,
            MODIFIED_SAMPLES,
            ACCUMULATED_CUT,
            COMPACTION_LEVEL,
        };

        /// <summary>
        /// Stays null until Start or OnDrawGizmos fetches the sibling component.
        /// </summary>
        public DeformableTerrain Terrain { get { return _terrain; } }

        [Header("GLOBAL")]
        [Tooltip("Writes on the console information about the current volume status of the terrain")]
        public bool PrintVolumeInformation;
        /// <summary>
        /// Measured in seconds. Update adds deltaTime each frame and prints once the total goes
        /// above this value, then resets the counter to zero, so any overshoot is dropped.
        /// </summary>
        [Tooltip("How often it prints stuff on the console")]
        public float PrintUpdateTime = 1f;

        /// <summary>
        /// In this class it only makes OnDrawGizmos fetch the terrain component when it is still
        /// null, for example in edit mode before Start has run.
        /// </summary>
        [Tooltip("Add text over every terrain")]
        public bool DrawNeighbours;

        [Header("BOUNDING BOX OPTIONS")]
        [Tooltip("Show the biggest bounding box of the terrain")]
        public bool drawMaximumBoundingBox;

        [Tooltip("Which color to use for the bounding box")]
        public Color maximumBoundingBoxColor = Color.red;

        [Tooltip("Show the bounding box of the terrain")]
        public bool drawBoundingBox;

        [Tooltip("Which color to use for the bounding box")]
        public Color boundingBoxColor = Color.black;

        [Header("DISCRETE SHADING OPTIONS")]
        [Tooltip("Draw a mesh made out of boxes that represent the samples of the terrain. Disable the Terrain Renderer to see it better.")]
        public bool drawDiscreteMesh;

        [Tooltip("Paints a line on each cell pointing at the direction soil is moving towards")]
        public bool drawGradients;

        /// <summary>
        /// Used as the Y size of every box in DrawDiscreteMesh and of the current-sample cube.
        /// </summary>
        [Tooltip("The height of the boxes")]
        public float representationHeight = 0.1f;

        /// <summary>
        /// Box width is the sample size times this value. With a sample size of 1 and 0.8, each box
        /// is 0.8 wide and leaves a 0.2 gap between boxes.
        /// </summary>
        [Tooltip("the separation between boxes"), Range(0f, 1f)]
        public float representationWidthOffset = 0.8f;

        [Tooltip("Which color to use for samples")]
        public Color sampleBaseColor = Color.white;

        [Tooltip("highlighted samples of the chosen type will be this color")]
        public Color drawSampleStatusColor = Color.green;

        /// <summary>
        /// Evaluated with the sample's void ratio, and only when that ratio lies in [0, 1]; any
        /// other value draws sampleBaseColor.
        /// </summary>
        [Tooltip("Color for the compaction values from 0 to 1")]
        public Gradient compactionColorGradient = new Gradient();

        /// <summary>
        /// Evaluated with GetAccumulatedCutPercentage for each sample in ACCUMULATED_CUT mode.
        /// </summary>
        [Tooltip("Color for the accumulation cut color values from 0 to 1")]
        public Gradient accumulatedCutColorGradient = new Gradient();

        [Tooltip("Color for the erosion values from 0 to 1 = 0 to 90 degrees")]
        public Gradient erosionSlopeColorGradient = new Gradient();

        [Tooltip("The type of effects to test. Read the script to see the list of actions")]
        public DiscreteDrawMode discreteDrawMode;

        [Header("ACTIONS")]
        [Tooltip("The type of effects to test. Read the script to see the list of actions")]
        public ActionType actionToPerform;

        /// <summary>
        /// Nothing clamps these values. The arrow keys can push them outside the grid, where the
        /// gizmos draw the sample blue, and the values are passed unchanged to the terrain calls in
        /// FixedUpdate.
        /// </summary>
        public int CurrentSampleX;
        public int CurrentSampleZ;

        [Tooltip("If you press the keyboard arrows on the Game window the selected sample will change")]
        public bool SelectSampleWithArrows;

        [Tooltip("The current sample will be highlighted as a little box on the terrain")]
        public bool DrawCurrentSample;

        [Tooltip("Display the height, compaction of the current sample in the Game view")]
        public bool DisplayCurrentSampleData;

        [Tooltip("The height offset from the ground to start creating the column of particles")]
        public float startHeightOffset;
        /// <summary>
        /// Passed as the normalized flag of the set-height requests, together with Height as the
        /// value.
        /// </summary>
        [Tooltip("Height is given from 0 to 1 (maximum height on terrain settings) or in world space units")]
        public bool IsHeightNormalized;
        public float Height;
        /// <summary>
        /// The CREATE_PARTICLES column spans ParticleDiameter times this count. For example,
        /// diameter 0.1 and count 5 give a column 0.5 high.
        /// </summary>
        public int NumberOfParticlesToGenerate = 1;

        /// <summary>
        /// Read only by MERGE_PARTICLE, as the fractional position inside the sample where the
        /// blurred volume is centred.
        /// </summary>
        [Tooltip("Where it is around the center of the sample (-0.5 on the left, 0.5 on the right)"), Range(-0.5f, 0.5f)]
        public float xPercentage;
        [Tooltip("Where it is around the center of the sample (-0.5 on the bottom, 0.5 on the top)"), Range(-0.5f, 0.5f)]
        public float zPercentage;
        [Tooltip("The offset between pairs of vertices for the double mesh. Has to be more than 0")]
        public float doubleMeshOffset;

        [Tooltip("The volume assigned to each of the generated particles. Set to 0 to use original.")]
        public float ParticleVolumeOverride = 0;

        DeformableTerrain _terrain;
        Manager _manager;
        DeformableTerrain.SizeDataStruct _terrainSizeData;
        DeformableTerrain.NeighbourDataStruct _terrainNeighbourData;
        GUIStyle _style;

        Color[] sampleCompactionColors;

        /// <summary>
        /// Set by ExecuteSelectedAction and cleared at the start of the next FixedUpdate before the
        /// switch runs. One request therefore runs the action once, even when several physics steps
        /// fall in one frame.
        /// </summary>
        bool _actionPressed;
        bool _isTerrainInitialized;

        /// <summary>
        /// Created on demand by MOVE_FAKE_PARTICLE_TO_LOWEST_POSITION_ON_SAMPLE and reused by later
        /// moves.
        /// </summary>
        Transform fakeParticleTransform;

        /// <summary>
        /// Sized one pixel per sample in OnTerrainInitialized. DrawGradients calls Apply on it
        /// every gizmo pass.
        /// </summary>
        [HideInInspector]
        public Texture2D GradientTexture;

        float printTimeCounter;

        void Start()
        {
            if(isActiveAndEnabled)
            {
                Debug.LogWarning("Deformable Terrains Debug Utils component is active on object:" + name + ". Please note this is only for debug and should be disabled.");
            }
            _manager = FindObjectOfType<Manager>();
            _terrain = GetComponent<DeformableTerrain>();
            // The handler is subscribed first and also called directly when the terrain is already
            // initialized, so it runs whether initialization happens before or after this Start.
            _terrain.InitializedEvent += OnTerrainInitialized;
            if(_terrain.IsInitialized)
            {
                OnTerrainInitialized();
            }
        }

        void OnTerrainInitialized()
        {
            _isTerrainInitialized = true;
            _terrainSizeData = _terrain.SizeData;
            _terrainNeighbourData = _terrain.NeighbourData;

            _style = new GUIStyle();
            _style.fontSize = 20;

            // One colour per sample, NumSamplesX × NumSamplesZ entries, so the buffer matches the
            // grid read at initialization.
            sampleCompactionColors = new Color[_terrainSizeData.NumSamplesX * _terrainSizeData.NumSamplesZ];

            GradientTexture = new Texture2D(_terrainSizeData.NumSamplesX, _terrainSizeData.NumSamplesZ);

            // The handler unsubscribes itself, which keeps the caching one-shot.
            _terrain.InitializedEvent -= OnTerrainInitialized;
        }

        void FixedUpdate()
        {
            if (!_isTerrainInitialized)
            {
                return;
            }
            if (_actionPressed)
            {
                _actionPressed = false;
                switch (actionToPerform)
                {
                    case ActionType.CREATE_RANDOM_PARTICLE:
                        {
                            System.Random rand = new System.Random();
                            // Random.Next treats its upper bound as exclusive, so the sample lies
                            // in [0, NumSamples-1] on each axis. The column is one particle
                            // diameter high with no start offset.
                            _terrain.CreateParticleColumn(_manager.PendingParticlesData, rand.Next(0, _terrainSizeData.NumSamplesX), rand.Next(0, _terrainSizeData.NumSamplesZ), _terrainSizeData.ParticleDiameter, false, 0);
                            break;
                        }
                    case ActionType.CREATE_PARTICLES:
                        {
                            // Unlike the random case, this branch uses the inspector's count and
                            // start offset for the column.
                            _terrain.CreateParticleColumn(_manager.PendingParticlesData, CurrentSampleX, CurrentSampleZ, _terrainSizeData.ParticleDiameter * NumberOfParticlesToGenerate, false, startHeightOffset);
                            break;
                        }
                    case ActionType.SET_HEIGHT:
                        {
                            var request = new TerrainSetOperationData(CurrentSampleX, CurrentSampleZ, Height, IsHeightNormalized, DeformableTerrain.SampleStatus.None, false);
                            ITerrainSetOperation operation = new DeformableTerrain.SetHeightOperation();
                            _terrain.ExecuteSetOperation(ref operation, ref request);
                            break;
                        }
                    case ActionType.SET_HEIGHT_OFFSET:
                        {
                            var request = new TerrainSetOperationData(CurrentSampleX, CurrentSampleZ, Height, IsHeightNormalized, DeformableTerrain.SampleStatus.None, false);
                            ITerrainSetOperation operation = new DeformableTerrain.SetHeightOffsetOperation();
                            _terrain.ExecuteSetOperation(ref operation, ref request);
                            break;
                        }
                    case ActionType.SET_HEIGHT_AND_ERODE:
                        {
                            var request = new TerrainSetOperationData(CurrentSampleX, CurrentSampleZ, Height, IsHeightNormalized, DeformableTerrain.SampleStatus.None, false);
                            ITerrainSetOperation operation = new DeformableTerrain.SetHeightOperation();
                            // The height is written before NeedsErosionCheck is raised on the same
                            // sample, so the flag is set on a sample that already has its new
                            // height.
                            _terrain.ExecuteSetOperation(ref operation, ref request);

                            request = new TerrainSetOperationData(CurrentSampleX, CurrentSampleZ, 0 /*ignored for now*/, false /*ignored for now*/, DeformableTerrain.SampleStatus.NeedsErosionCheck, true);
                            operation = new DeformableTerrain.SetStatusOperation();
                            _terrain.ExecuteSetOperation(ref operation, ref request);

                            break;
                        }
                    case ActionType.MERGE_PARTICLE:
                        // Spreads one ParticleDiameter of volume through the merger's unmodified
                        // kernel. It does not touch any particle.
                        _terrain._particleMerger.MergeParticleTest(CurrentSampleX, CurrentSampleZ, xPercentage, zPercentage);
                        break;
                    case ActionType.CUT:
                    {
                        // this will allow access to the neighbour terrains in case we delete something close to the boundary of two terrains.
                        int neighbourSampleX = CurrentSampleX;
                        int neighbourSampleZ = CurrentSampleZ;
                        DeformableTerrain terrain;
                        // GetNeighbourFromSample takes the coordinates by ref. When it returns
                        // true it has rewritten them into the neighbour terrain's sample space and
                        // returned that terrain, so the cut is applied there instead of on this
                        // terrain.
                        if (NeighbourUtils.GetNeighbourFromSample(ref _terrainSizeData, ref _terrainNeighbourData, ref neighbourSampleX, ref neighbourSampleZ, out terrain))
                        {
                            terrain.Cut(_manager.PendingParticlesData, neighbourSampleX, neighbourSampleZ);
                        }
                        else // we are in the middle of a terrain
                        {
                            _terrain.Cut(_manager.PendingParticlesData, CurrentSampleX, CurrentSampleZ);
                        }

                        break;
                    }
                    case ActionType.CUT_ALL:
                        // Cuts every sample of this terrain only; unlike CUT, it does not redirect
                        // to neighbours.
                        for (int x = 0; x < _terrainSizeData.NumSamplesX; x++)
                        {
                            for (int z = 0; z < _terrainSizeData.NumSamplesZ; z++)
                            {
                                _terrain.Cut(_manager.PendingParticlesData, x, z);
                            }
                        }
                        break;
                    case ActionType.ERODE:
                        {
                            _terrain._eroder.ErodeSample(CurrentSampleX, CurrentSampleZ);
                            break;
                        }
                    case ActionType.ERODE_ALL:
                        // Nothing is eroded directly here. Every sample is flagged
                        // NeedsErosionCheck through a status operation, using a new request and
                        // operation object per sample.
                        for (int x = 0; x < _terrainSizeData.NumSamplesX; x++)
                        {
                            for (int z = 0; z < _terrainSizeData.NumSamplesZ; z++)
                            {
                                TerrainSetOperationData request = new TerrainSetOperationData(x, z, 0 /*ignored for now*/, false /*ignored for now*/, DeformableTerrain.SampleStatus.NeedsErosionCheck, true);
                                ITerrainSetOperation operation = new DeformableTerrain.SetStatusOperation();
                                _terrain.ExecuteSetOperation(ref operation, ref request);
                            }
                        }
                        break;
                    case ActionType.MOVE_FAKE_PARTICLE_TO_LOWEST_POSITION_ON_SAMPLE:
                        // The result is added to the sample's world Y below, so it is used as a
                        // height relative to the sample position.
                        float minHeight = MeshUtils.FindMinParticleHeightWithNoCollision(_terrain, _terrainSizeData.ParticleRadius, CurrentSampleX, CurrentSampleZ, _terrainSizeData.NumSamplesX, _terrainSizeData.NumSamplesZ);
                        Vector3 samplePosition = _terrain.GetPositionFromSample(CurrentSampleX, CurrentSampleZ);
                        samplePosition.y += minHeight;
                        if (fakeParticleTransform == null)
                        {
                            CreateFakeParticle();
                        }
                        // The sphere's centre is placed at that height above the sample.
                        fakeParticleTransform.position = samplePosition;
                        break;
                    default:
                        break;
                }
            }
        }

        void Update()
        {
            if (!_isTerrainInitialized)
            {
                return;
            }
            if (SelectSampleWithArrows)
            {
                // Because of the else-if chain, at most one arrow key is handled per frame,
                // checked in the order left, right, down, up. The indices are never clamped.
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    CurrentSampleX--;
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    CurrentSampleX++;
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    CurrentSampleZ--;
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    CurrentSampleZ++;
                }
            }

            if (PrintVolumeInformation)
            {
                printTimeCounter += Time.deltaTime;
                // The comparison is strict, so with PrintUpdateTime 1 the counter must pass 1
                // second before anything prints.
                if (printTimeCounter > PrintUpdateTime)
                {
                    printTimeCounter = 0f;
                    PrintVolume();
                }
            }
        }

        void PrintVolume()
        {
            // Despite its name, this is the horizontal area of one sample; multiplied by a height
            // it gives that column's volume. For example, sample sizes 0.5 × 0.5 and height 2 give
            // 0.5.
            float smplVol = _terrainSizeData.SampleSizeX * _terrainSizeData.SampleSizeZ;
            float terVolume = 0;
            for (int x = 0; x < _terrainSizeData.NumSamplesX; x++)
            {
                for (int z = 0; z < _terrainSizeData.NumSamplesZ; z++)
                {
                    terVolume += _terrain.GetHeight(x, z) * smplVol;
                }
            }

            float partVolume = 0f;
            // Sums the Manager's particle volume for indices 0 to ActiveParticles-1 of this
            // terrain's emitter.
            for (int i = 0; i < _terrain._obiEmitter.ActiveParticles; i++)
            {
                partVolume += _manager.GetParticleVolume(i);
            }
            Debug.Log("Terrain Total Volume: " + terVolume.ToString() + " - Particles Total Volume: " + partVolume.ToString() + " - TOTAL VOLUME: " + (terVolume + partVolume).ToString());
        }

        void OnDrawGizmos()
        {
            // Returns when the component is disabled.
            if (!enabled)
            {
                return;
            }

            // Terrain data is read only in play mode, once the terrain component exists and
            // reports itself initialized.
            if (Application.isPlaying && _terrain != null && _terrain.IsInitialized)
            {
                if (drawGradients)
                {
                    DrawGradients();
                }

                // The standalone cube is skipped when the discrete mesh is drawn, because
                // DrawDiscreteMesh highlights the current sample itself.
                if (DrawCurrentSample && !drawDiscreteMesh && !drawGradients)
                {
                    Vector3 centerOffset = _terrain.GetPositionFromSample(CurrentSampleX, CurrentSampleZ);
                    // Blue marks a selection outside the grid and red a valid one.
                    if (CurrentSampleX < 0 || CurrentSampleX >= _terrainSizeData.NumSamplesX ||
                        CurrentSampleZ < 0 || CurrentSampleZ >= _terrainSizeData.NumSamplesZ)
                    {
                        Gizmos.color = Color.blue;
                    }
                    else
                    {
                        Gizmos.color = Color.red;
                    }

                    Gizmos.DrawCube(centerOffset, new Vector3(_terrainSizeData.SampleSizeX * representationWidthOffset,
                                                              representationHeight,
                                                              _terrainSizeData.SampleSizeZ * representationWidthOffset));
                }

                // Gradients take precedence over the discrete mesh; the mesh is drawn only when
                // gradients are off.
                if (drawDiscreteMesh && !drawGradients)
                {
                    DrawDiscreteMesh();
                }

                if (drawBoundingBox)
                {
                    DrawBoundingBox();
                }

                if (drawMaximumBoundingBox)
                {
                    DrawMaximumBoundingBox();
                }
            }

            if (DrawNeighbours && Terrain == null)
            {
                _terrain = GetComponent<DeformableTerrain>();
            }

        }

        void OnGUI()
        {
            // Returns early until the terrain reports itself initialized.
            if(!_terrain.IsInitialized)
            {
                return;
            }
            if (DisplayCurrentSampleData)
            {
                float height = _terrain.GetHeight(CurrentSampleX, CurrentSampleZ);
                // The same sample read again with the normalized flag set, so both raw and
                // normalized heights are shown.
                float normalizedHeight = _terrain.GetHeight(CurrentSampleX, CurrentSampleZ, true);
                GUI.Label(new Rect(10, 10, 150, 20), "Height: " + CurrentSampleX + "," + CurrentSampleZ + " -> " + height + " / Normalized -> " + normalizedHeight, _style);
                // The compaction label shows the compactor's void ratio for the current sample.
                GUI.Label(new Rect(10, 35, 150, 20), "Compaction: " + CurrentSampleX + "," + CurrentSampleZ + " -> " + _terrain._compactor.GetVoidRatio(CurrentSampleX, CurrentSampleZ), _style);
            }
        }

        /// <summary>
        /// Only queues the action; the work happens in the next FixedUpdate, which runs after
        /// initialization.
        /// </summary>
        public void ExecuteSelectedAction()
        {
            _actionPressed = true;
        }

        void DrawDiscreteMesh()
        {
            // Regular box size for each sample: the sample footprint scaled by
            // representationWidthOffset, with representationHeight as the Y size.
            Vector3 boxSize = new Vector3(_terrainSizeData.SampleSizeX * representationWidthOffset, representationHeight, _terrainSizeData.SampleSizeZ * representationWidthOffset);
            // Half as wide and five times as tall as the regular box. With a sample size of 1,
            // offset 0.8 and height 0.1, this gives 0.4 × 0.5 × 0.4.
            Vector3 boxSizeDrawNeighbours = new Vector3(_terrainSizeData.SampleSizeX * representationWidthOffset * 0.5f, representationHeight * 5f, _terrainSizeData.SampleSizeZ * representationWidthOffset * 0.5f);
            Vector3 centerOffset = new Vector3();
            for (int x = 0; x < _terrainSizeData.NumSamplesX; x++)
            {
                for (int z = 0; z < _terrainSizeData.NumSamplesZ; z++)
                {
                    // When DrawCurrentSample is on, red for the current sample overrides every
                    // draw mode.
                    if (DrawCurrentSample && CurrentSampleX == x && CurrentSampleZ == z)
                    {
                        Gizmos.color = Color.red;
                    }
                    else
                    {
                        switch (discreteDrawMode)
                        {
                            case DiscreteDrawMode.ACTIVE_SAMPLES:
                                // The active-area bounds are inclusive on both ends.
                                if (x >= _terrain.ActiveAreaMinX && x <= _terrain.ActiveAreaMaxX &&
                                    z >= _terrain.ActiveAreaMinZ && z <= _terrain.ActiveAreaMaxZ)
                                {
                                    Gizmos.color = drawSampleStatusColor;
                                }
                                else
                                {
                                    Gizmos.color = sampleBaseColor;
                                }
                                break;
                            case DiscreteDrawMode.BLOCKED_SAMPLES:
                                if (_terrain.GetSampleStatus(x, z, DeformableTerrain.SampleStatus.Blocked))
                                {
                                    Gizmos.color = drawSampleStatusColor;
                                }
                                else
                                {
                                    Gizmos.color = sampleBaseColor;
                                }
                                break;
                            case DiscreteDrawMode.NEEDS_EROSION_CHECK:
                                if (_terrain.GetSampleStatus(x, z, DeformableTerrain.SampleStatus.NeedsErosionCheck))
                                {
                                    Gizmos.color = drawSampleStatusColor;
                                }
                                else
                                {
                                    Gizmos.color = sampleBaseColor;
                                }
                                break;
                            case DiscreteDrawMode.MODIFIED_SAMPLES:
                                if (_terrain.GetSampleStatus(x, z, DeformableTerrain.SampleStatus.Modified))
                                {
                                    Gizmos.color = drawSampleStatusColor;
                                }
                                else
                                {
                                    Gizmos.color = sampleBaseColor;
                                }
                                break;
                            case DiscreteDrawMode.ACCUMULATED_CUT:
                                float accumulatedCutPercentage = _terrain.GetAccumulatedCutPercentage(x, z);
                                Gizmos.color = accumulatedCutColorGradient.Evaluate(accumulatedCutPercentage);
                                break;
                            case DiscreteDrawMode.COMPACTION_LEVEL:
                                float compactionValue = _terrain._compactor.GetVoidRatio(x, z);
                                // Void ratios outside [0, 1] fall back to the base colour instead
                                // of clamping into the gradient.
                                if (compactionValue >= 0 && compactionValue <= 1)
                                {
                                    Gizmos.color = compactionColorGradient.Evaluate(compactionValue);
                                }
                                else
                                {
                                    Gizmos.color = sampleBaseColor;
                                }
                                break;
                            default:
                                Gizmos.color = sampleBaseColor;
                                break;
                        }
                    }
                    // Samples on any border row or column are darkened to 80% of their RGB, and
                    // their alpha is forced to 1. For example, white becomes (0.8, 0.8, 0.8, 1).
                    if ((x == 0 || x == _terrainSizeData.NumSamplesX - 1 ||
                        z == 0 || z == _terrainSizeData.NumSamplesZ - 1))
                    {
                        Gizmos.color = new Color(Gizmos.color.r * 0.8f, Gizmos.color.g * 0.8f, Gizmos.color.b * 0.8f, 1f);
                    }

                    centerOffset = _terrain.GetPositionFromSample(x, z);
                    
                    // The last row and column are drawn as the tall thin box centred on the sample
                    // position. Every other box is shifted down by half its height so that its top
                    // face sits at the sample position.
                    if (x == _terrainSizeData.NumSamplesX - 1 || z == _terrainSizeData.NumSamplesZ - 1)
                    {
                        Gizmos.DrawCube(centerOffset, boxSizeDrawNeighbours);
                    }
                    else
                    {
                        centerOffset.y -= boxSize.y / 2f;
                        Gizmos.DrawCube(centerOffset, boxSize);
                    }
                }
            }

            // The loop never visits an out-of-range current sample, so it is drawn here separately
            // in blue with the thin box.
            if (DrawCurrentSample)
            {
                if (CurrentSampleX < 0 || CurrentSampleX >= _terrainSizeData.NumSamplesX ||
                    CurrentSampleZ < 0 || CurrentSampleZ >= _terrainSizeData.NumSamplesZ)
                {
                    Vector3 pos = _terrain.GetPositionFromSample(CurrentSampleX, CurrentSampleZ);
                    Gizmos.color = Color.blue;
                    Gizmos.DrawCube(pos, boxSizeDrawNeighbours);
                }
            }
        }

        void DrawBoundingBox()
        {
            Gizmos.color = boundingBoxColor;
            Gizmos.DrawWireCube(_terrain.Bounds.center, _terrain.Bounds.size);
        }

        void DrawMaximumBoundingBox()
        {
            Gizmos.color = maximumBoundingBoxColor;
            Gizmos.DrawWireCube(_terrain.MaximumBounds.center, _terrain.MaximumBounds.size);
        }

        void DrawGradients()
        {
            Vector2 gradient;
            for (int x = 0; x < _terrainSizeData.NumSamplesX; x++)
            {
                for (int z = 0; z < _terrainSizeData.NumSamplesZ; z++)
                {
                    // The 2D gradient's x maps to world X and its y to world Z.
                    gradient = Terrain.GetGradient(x, z);
                    float gradMag = gradient.magnitude;
                    // The direction is built as (gx/|g|, -|g|, gz/|g|) and then normalized. For
                    // example, gradient (3, 4) has magnitude 5, giving (0.6, -5, 0.8), which
                    // normalizes to about (0.118, -0.981, 0.157). A steeper gradient therefore
                    // points the ray more steeply downward.
                    var gradNormalized = new Vector3(gradient.x / gradMag, -gradMag, gradient.y / gradMag);
                    gradNormalized.Normalize();
                    // The ray has unit length in world space. Its colour takes red from the X
                    // component and green from the Y component.
                    Debug.DrawRay(Terrain.GetPositionFromSample(x, z), gradNormalized, new Color(gradNormalized.x, gradNormalized.y, 0));
                }
            }
            // Apply uploads the texture's pixel data to the GPU.
            GradientTexture.Apply();

        }

        void CreateFakeParticle()
        {
            // Unity's sphere primitive has diameter 1, so scaling it by ParticleDiameter gives it
            // the particle's exact size. Its position is overwritten by the caller right after
            // creation.
            GameObject fakeParticle = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            fakeParticleTransform = fakeParticle.transform;
            fakeParticle.transform.position = new Vector3(0, 0, 0);
            fakeParticle.transform.localScale = new Vector3(_terrainSizeData.ParticleDiameter, _terrainSizeData.ParticleDiameter, _terrainSizeData.ParticleDiameter);
        }
    }
}
