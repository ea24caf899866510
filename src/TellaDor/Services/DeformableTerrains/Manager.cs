using Obi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains { 
    /// <summary>
    /// Script that controls all the terrains and allows the interaction between particles
    /// and terrains. There should be only one per scene
    /// </summary>
    [RequireComponent(typeof(ObiSolver))]
    [RequireComponent(typeof(ObiEmitter))]
    [RequireComponent(typeof(ObiInstancedParticleRenderer))]
    public class Manager : MonoBehaviour, IParticleManager{

/*---------------------------------*/
/*         PUBLIC FIELDS         */
/*-------------------------------*/

        [Tooltip("When we register pieces to collide with particles on runtime, they will have this collision material set on the new Obi Collider")]
        public ObiCollisionMaterial DefaultObiCollisionMaterial;
        [Tooltip("How much the particles grow on each fixedUpdate after they are created")]
        public float GrowingSpeed = 0.1f;
        [Tooltip("Multiply the calculated mass by this value to change the value by a scaled fake one")]
        public float CargoDensity = 1f;
        [Tooltip("Neighbours are found by unity native connections. Turn this on to make it find neighbours by position if they are not detected correctly.")]
        public bool FindNeighboursAutomatically = true;
        [Tooltip("Neighbours are set on Unity terrains after the 3rd frame. We run a little delay to detect them afterwards")]
        [Min(0)]
        public int SecondsWaitToDetectNeighbours = 3;
        
/*---------------------------------*/
/*           EVENTS             */
/*-------------------------------*/

        public delegate void TerrainLoadedHandler(int id);
        public event TerrainLoadedHandler OnTerrainLoaded;
        public event TerrainLoadedHandler OnTerrainUnloaded;

        public event EventHandler OnInitialized;

/*---------------------------------*/
/*           GETTERS             */
/*-------------------------------*/

        /// <summary>
        /// True once all terrains are initialized. This means the Particle Manager is ready for use.
        /// </summary>
        public bool IsInitialized { get { return _isInitialized; } }
        /// <summary>
        /// Particles that have not appeared yet but are in the emitter buffer waiting to be fired by it
        /// </summary>
        public List<BornParticleData> PendingParticlesData { get { return _pendingParticlesData; } }
        /// <summary>
        /// The ObiSolver component associated with this manager
        /// </summary>
        public ObiSolver ObiSolver { get { return _obiSolver; } }
        /// <summary>
        /// The ObiEmitter component associated with this manager
        /// </summary>
        public ObiEmitter ObiEmitter { get { return _obiEmitter; } }

/*---------------------------------*/
/*         PRIVATE FIELDS         */
/*-------------------------------*/

        // Maximum contact distance for a particle to count as touching a particle detector
        private const float IdealContactDistance = 0.001f;

        private bool _isInitialized;
        private ObiSolver _obiSolver;
        private ObiEmitter _obiEmitter;
        // Particle Renderer for all deformable terrains, fired by the emitter and rendered by the solver
        private ObiInstancedParticleRenderer _obiParticleRenderer;
        protected internal ObiEmitterShape _obiEmitterShape;

        /// <summary>
        /// A list with all terrain modifiers registered in this manager
        /// </summary>
        private List<TerrainModifier> _terrainModifiers = new List<TerrainModifier>();
        /// <summary>
        /// A list will all deformable terrains registered in this manager
        /// </summary>
        private List<DeformableTerrain> _deformableTerrains = new List<DeformableTerrain>();
        /// <summary>
        /// Database relating each registered terrain with its collider and its contacts
        /// </summary>
        private List<TerrainContactData> _terrainAndContactsDB = new List<TerrainContactData>();


        // Variables needed to always have the manager functioning
        private int terrainsLayer = -1;
        private int lastTerrainId = -1;
        private int lastTerrainDBIndex = -1;
        private int lastContactId = -1;

        // Particles currently existing in the world (comes bound to emission rate and solver max particles)
        private int _currentParticle = -1;
        // Particles to emit on next fixed update
        private List<BornParticleData> _pendingParticlesData = new List<BornParticleData>();
        // Current collisions with particles
        private ContactData[] _contacts;
        private int[] _contactIndices;
        // Current volume for particles
        private float[] _particleVolumes;
        // Volume that a particle is growing from its birth
        private float[] _growingParticleVolumes;
        private List<int> _growingParticles;
        private List<int> _growingParticlesAux;

        // Helper variables to avoid spending time calling getters
        private TerrainContactData lastTerrainData;
        private TerrainCollider lastContactTerrainCollider;
        private Component lastContactComponent;

        // If one particle is going to be created with a radius, no terrain can have 2*radius smaller than it, or the particles within the terrain would be collisionable
        private float _maxCommonParticleRadius;


        /// <summary>
        /// On awake we set the reference for the Obi Solver
        /// </summary>
        void Awake() {

            _obiSolver = GetComponent<ObiSolver>();
            // Contact buffers are indexed by solver particle index, so they are sized to the
            // solver's capacity.
            _contacts = new ContactData[_obiSolver.maxParticles];
            _contactIndices = new int[_obiSolver.maxParticles];
            _obiSolver.OnCollision += OnSolverCollisionEvent;
            _obiSolver.OnStepBegin += OnSolverStepBegan;
            
            // Starts at infinity so the first registered terrain's radius becomes the minimum in
            // RegisterTerrain.
            _maxCommonParticleRadius = Mathf.Infinity;
            
            _obiEmitter = GetComponent<ObiEmitter>();
            _obiEmitter.OnKillParticle += OnParticleKilled;

            if (_obiEmitter.EmitterMaterial == null) {
                Debug.LogError("No emitter material assigned to the Emitter in: " + gameObject.name + ". Errors with terrains will happen");
            }

            // Gets the Particle Renderer component. The only one in a Deformable Terrains Scene!!
            _obiParticleRenderer = GetComponent< ObiInstancedParticleRenderer>();

            _particleVolumes = new float[_obiSolver.maxParticles];
            _growingParticleVolumes = new float[_obiSolver.maxParticles];
            _growingParticles = new List<int>(_obiSolver.maxParticles/2);
            _growingParticlesAux = new List<int>(_obiSolver.maxParticles/2);

            // FindObjectsOfType includes this instance, so more than one result means a second
            // manager exists.
            if (FindObjectsOfType<Manager>().Length > 1) {
                Debug.LogError("There is more than one Deformable Terrain Manager on the scene. There can be only one, otherwise errors and repeated computation will happen.");
            }


            // We see the mesh and emitter shape and create the new emission and the new server, connecting both to keep them runnning before executing Awake on emittershape
            // Adding the basic one by default, can be changed afterwards on runtime
            _obiEmitterShape = _obiEmitter.GetComponent<ObiEmitterShapeBasic>();

            // The basic shape is added only if none exists; the manager keeps the shape it finds
            // otherwise.
            if (_obiEmitterShape == null) {
                _obiEmitterShape = _obiEmitter.gameObject.AddComponent<ObiEmitterShapeBasic>();
                _obiEmitterShape.Emitter = _obiEmitter;
            }

            _currentParticle = -1;
            // Started once here and runs for the manager's lifetime; OnDestroy stops it.
            StartCoroutine(EndOfFrameActions());            

        }

        // On each fixed update of the solver (this goes regardless of simulation sleep unlike default fixedUpdate)
        private void OnSolverStepBegan(object sender, EventArgs e) {

            // We perform treadmill and other fixed updates by deformable terrains
            foreach (DeformableTerrain terrain in _deformableTerrains) {
                // Terrains update before growth and emission, so particles created this step are
                // pushed after terrain state changes.
                terrain._FixedUpdate();
            }

            GrowParticles();
            EmitPendingParticles();
        }

        // When a solver collision will call back this method, so we execute conditions following on Deformable Terrain Manager
        private void OnSolverCollisionEvent(object sender, ObiSolver.ObiCollisionEventArgs e) {

            // With no contacts this step, the per-particle buffers keep their cleared state from
            // the previous call, so returning early needs no reset.
            int numContacts = e.contacts.Count;
            if (numContacts == 0)
                return;

            var contacts = e.contacts.Data;

            for (int i = 0; i < numContacts; i++){

                int solverContactId = contacts[i].particle;

                // the id of the body we collided with:
                TerrainCollider terrainCollider = null;

                // We gather the container of the collider that the particle is colliding with
                // If we already have this information, well take it instead of trying to find it on the database
                if (contacts[i].other == lastContactId)
                {
                    terrainCollider = lastContactTerrainCollider;
                }
                else {
                    ObiColliderBase.idToCollider.TryGetValue(contacts[i].other, out lastContactComponent);                    
                    terrainCollider = lastContactComponent as TerrainCollider;
                    lastContactTerrainCollider = terrainCollider;
                    lastContactId = contacts[i].other;
                }
                
                // If it has no terrain collider, let's exit!
                if (terrainCollider == null)                {
                    
                    // lastContactComponent is the cached component of this contact's collider in
                    // both branches above, so a contact against a non-terrain collider is checked
                    // here for a detector.
                    ParticleDetector detector = lastContactComponent.GetComponent<ParticleDetector>();

                    if (detector != null && contacts[i].distance <= IdealContactDistance)
                    {

                        // Code for actions with the detector

                        // We check which solver particle collided and see it on our current particles index
                        int emitterParticleIndex = _obiSolver.particleToActor[solverContactId].indexInActor;

                        // A particle already killed this step (life 0) is not counted again, so a
                        // detector that also destroys particles adds each particle's volume once.
                        if (detector.gatherVolume && _obiEmitter.life[emitterParticleIndex] > 0) {
                            // We calculate the volume of the sphere it containes

                            float radius = GetParticleRadius(solverContactId);
                            // Sphere volume 4/3·π·r³; for r = 0.05 this is about 0.000524.
                            float vol = 4f / 3 * Mathf.PI * radius * radius * radius;

                            // We use it to add to the collider calculator volume
                            detector.ChangeVolume(vol);
                        }
                        if (detector.destroyParticlesOnContact) {
                            KillParticle(solverContactId);
                        }
                        
                    }                    

                    continue;
                }

                // The absolute distance is compared against the stored best, so a penetrating
                // contact (negative distance) ranks by depth like a separated one.
                var distance = contacts[i].distance < 0 ? -contacts[i].distance : contacts[i].distance;

                // if collision point is farther than the collision point on another terrain, ignore:
                if (distance >= _contacts[solverContactId].distance)
                    continue;

                // we need to find the terrain this collider belongs to:
                TerrainContactData terrainData = null;
                int terrainDBIndex = -1;

                if (lastTerrainData != null && lastTerrainData.collider == terrainCollider)
                {
                    terrainData = lastTerrainData;
                    terrainDBIndex = lastTerrainDBIndex;
                }
                else {

                    for (int j = 0; j < _terrainAndContactsDB.Count; ++j)
                    {

                        TerrainContactData data = _terrainAndContactsDB[j];
                        if (terrainCollider == data.collider)
                        {
                            terrainData = data;
                            terrainDBIndex = j;

                            lastTerrainData = terrainData;
                            lastTerrainDBIndex = j;

                            break;
                        }
                    }
                }

                if (terrainData == null)
                    continue;

                // float.MaxValue means this particle had no terrain contact yet this step, so this
                // terrain gains one counted particle. Each particle is counted on exactly one
                // terrain, the closest.
                if (_contacts[solverContactId].distance >= float.MaxValue)  {
                    // One more body with a collider detected

                    terrainData.counter++;
                }else if (_contacts[solverContactId].terrain != terrainData.terrain) {
                    // A collision of this particle was detected to another solver, but now, a closer one is detected. The old one no longer counts

                    _terrainAndContactsDB[_contacts[solverContactId].terrainDBIndex].counter--;
                    terrainData.counter++;
                }

                _contacts[solverContactId].terrain = terrainData.terrain;
                // The signed distance is stored, while comparisons above use its absolute value.
                _contacts[solverContactId].distance = contacts[i].distance;
                _contacts[solverContactId].terrainDBIndex = terrainDBIndex;

            }

            // Sort of a reduce method for contacts sharing same terrain. We count the number of collisions for each terrain in our database
            // We create the indexes in the DB
            // We save that this index is a slice of the contact index list 

            if (_terrainAndContactsDB.Count == 0) {
                ClearContactInfo();
                return;
            }

            // Counters become contiguous index ranges in _contactIndices. For counters 3, 0 and 2
            // the slices are [0,2], [3,2] and [3,4]; an empty terrain gets sliceEnd = sliceStart -
            // 1.
            int lastIndex = 0;
            int currentIndex = -1;

            foreach (TerrainContactData data in _terrainAndContactsDB) {

                
                data.sliceStart = lastIndex;
                currentIndex = currentIndex + data.counter;
                data.sliceEnd = currentIndex;

                lastIndex = currentIndex + 1;
                // Reset the counter
                data.counter = 0;
            }

            for (int i = 0; i < _contacts.Length; i++) {

                DeformableTerrain terrain = _contacts[i].terrain;
                if (terrain == null)
                    continue;

                    for (int terrainDBIndex = 0; terrainDBIndex < _terrainAndContactsDB.Count; terrainDBIndex++) {

                        if (_terrainAndContactsDB[terrainDBIndex].terrain == terrain)
                        {
                            // we need to find the first free index in that terrain data space, and save it.
                            _contactIndices[_terrainAndContactsDB[terrainDBIndex].sliceStart + _terrainAndContactsDB[terrainDBIndex].counter] = i;

                            // we incremented the index:
                            _terrainAndContactsDB[terrainDBIndex].counter++;

                            break;
                        }
                    }
                 
            }

            foreach (TerrainContactData data in _terrainAndContactsDB) {
                // Every registered terrain is notified, including those with an empty slice
                // (sliceEnd < sliceStart).
                data.terrain.NotifyParticlesImpact(this, _contacts, _contactIndices, data.sliceStart, data.sliceEnd);
            }

            // Buffers are reset after notifying so the next collision event starts from
            // float.MaxValue distances and zero counters.
            ClearContactInfo();
        }

        // Reset all the info in the solver collider
        private void ClearContactInfo() {
            
            for (int i = 0; i < _contacts.Length; ++i) {
                // float.MaxValue marks "no terrain contact yet" and is what the collision handler
                // tests against.
                _contacts[i] = new ContactData(null, float.MaxValue, -1);
            }

            for (int i = 0; i < _contactIndices.Length; ++i) {
                _contactIndices[i] = -1;
            }

            foreach(TerrainContactData data in _terrainAndContactsDB) {
                data.counter = 0;
                data.sliceStart = 0;
                data.sliceEnd = 0;
            }

        }

        #region ParticleManager

        /// <summary>
        /// Get the max number of particles
        /// </summary>
        /// <returns>Obi.Solver.MaxParticles (game physics object limits)</returns>
        public int GetMaxParticles() {
            return _obiSolver.maxParticles;
        }

        /// <summary>
        /// Gather the hard reference position of a particle in order to change it (move around). Should move the particle
        /// </summary>
        /// <param name="solverIndex">The solver index in the particle</param>
        /// <returns>A reference to its position. Better not to modify it</returns>
        public Vector3 GetParticlePosition(int solverIndex) {
            return _obiSolver.positions[solverIndex];
        }

        /// <summary>
        /// Gather the orientation in a 3D space that the particle has currently. Should rotate the particle
        /// </summary>
        /// <param name="solverIndex">The solver index in the particle</param>
        /// <returns>A direction vector depicting the direction of the solver</returns>
        public Quaternion GetParticleOrientation(int solverIndex) {
            return _obiSolver.orientations[solverIndex];
        }

        /// <summary>
        /// If we create a new particle, this will define the diameter of such particle. Some data from SimulationData in the terrains is used for that. Radius = Diameter/2
        /// </summary>
        /// <returns>The global diameter of new terrain particles</returns>
        public float GetDefaultParticleDiameter() {
            if (_deformableTerrains.Count <= 0) {
                Debug.LogError("Trying to gather the particle size without having registered any terrain. Returning size 1");
                return 1;
            }

            // The first registered terrain defines the diameter for all terrains; differing radii
            // only trigger a warning at registration.
            return _deformableTerrains[0].SizeData.ParticleDiameter;
        }

        /// <summary>
        /// Returns the radius of a particle inside the solver
        /// </summary>
        /// <param name="solverIndex">The solver index in the particle</param>
        /// <returns>Its radius. Sphere particles. </returns>
        public float GetParticleRadius(int solverIndex) {
            return _obiSolver.principalRadii[solverIndex].x;
        }

        /// <summary>
        /// Change the value of the particle radius
        /// </summary>
        /// <param name="solverIndex">The solver index in the particle</param>
        /// <param name="newRadius">New radius desired.</param>
        public void SetParticleRadius(int solverIndex, float newRadius) {
            // Radius is written both to the solver and to the emitter actor's own array, so the
            // value survives when the emitter pushes its data back to the solver.
            _obiSolver.principalRadii[solverIndex] = new Vector3(newRadius, newRadius, newRadius);

            // particleToActor maps the solver index to the index inside the emitter actor.
            _obiEmitter.principalRadii[_obiSolver.particleToActor[solverIndex].indexInActor] = new Vector3(newRadius, newRadius, newRadius);
        }

        /// <summary>
        /// Gather the particle material for the target particle
        /// </summary>
        /// <returns>The material necessary to render all particles with the same material</returns>
        public Material GetParticleMaterial() {
            return _obiParticleRenderer.material;
        }

        /// <summary>
        /// Gather the mesh for the target particle
        /// </summary>
        /// <returns>The mesh necessary to render all particles with the same mesh</returns>
        public Mesh GetParticleMesh() {
            return _obiParticleRenderer.mesh;
        }

        /// <summary>
        /// Gather the number of particles currently existing
        /// </summary>
        /// <returns>An integer representing the number of particles NOT DEAD -> life <= 0</returns>
        public int GetNActiveParticles() {
            return _obiEmitter.ActiveParticles;
        }

        /// <summary>
        /// Get the actorIndex of the solver particle if you mapped all the solver and gathered an index for the actors (only spawned particles) using GetNActiveParticles
        /// </summary>
        /// <param name="actorIndex">The index in the for loop between 0 and N active particles with actors (spawned only)</param>
        /// <returns>The real index of that particle in the OBI solver (not actor)</returns>
        public int GetActiveParticle(int actorIndex) {
            return _obiEmitter.particleIndices[actorIndex];
        }

        /// <summary>
        /// Get the volume that will be converted to mass once it hits the terrain
        /// </summary>
        /// <param name="solverIndex">Get the actorIndex of the solver particle if you mapped all the solver and gathered an index for the actors (only spawned particles) using GetNActiveParticles</param>
        /// <returns>The volume that will be converted to mass once it hits the terrain</returns>
        public float GetParticleVolume(int solverIndex) {
            return _particleVolumes[solverIndex];
        }

        /// <summary>
        /// Perform an action when we gather a particle and want to dig it. Sets the 
        /// </summary>
        /// <param name="solverIndex">The index that the dug particle has in the solver</param>
        public void SetParticleVolume(int solverIndex, float newVolume) {
            _particleVolumes[solverIndex] = newVolume;
        }

        /// <summary>
        /// How much volume is missing until the particle reaches its target size. Only used on creation
        /// </summary>
        /// <param name="solverIndex">The index that the dug particle has in the solver</param>
        /// <returns>The Volume Left until the particle ends growing</returns>
        public float GetParticleGrowingVolumeLeft(int solverIndex) {
            return _growingParticleVolumes[solverIndex];
        }

        /// <summary>
        /// Setter for adding and removing from the growingVolume on the particle. Useful to set it to 0 once it has already grown
        /// </summary>
        /// <param name="solverIndex">The index that the dug particle has in the solver</param>
        /// <param name="newVolumeLeft">The new volume left</param>
        public void SetParticleGrowingVolumeLeft(int solverIndex, float newVolumeLeft) {
            _growingParticleVolumes[solverIndex] = newVolumeLeft;
        }

        /// <summary>
        /// Gather the target particle's velocity
        /// </summary>
        /// <param name="solverIndex">The solver index in the particle</param>
        /// <returns>A vector representing the rate of displacement of the particle</returns>
        public Vector3 GetParticleVelocity(int solverIndex) {
            return _obiSolver.velocities[solverIndex];
        }

        /// <summary>
        /// Set the lifetime of a particle to 0, destroying both its body and rendering
        /// </summary>
        /// <param name="solverIndex">The solver index in the particle</param>
        public void KillParticle(int solverIndex) {            
            // Killing goes through the emitter's life array, so the particle is removed by the
            // emitter on its own update, not immediately.
            int actorIndex = _obiSolver.particleToActor[solverIndex].indexInActor;
            _obiEmitter.life[actorIndex] = 0;            
        }

        /// <summary>
        /// Diagnostic for with a lifetime less or equal to 0 on its emitter.
        /// </summary>
        /// <param name="solverIndex">The solver index in the particle</param>
        /// <returns>true if the particle lifetime is 0 (dead)</returns>
        public bool IsParticleDead(int solverIndex) {
            return _obiEmitter.life[_obiSolver.particleToActor[solverIndex].indexInActor] <= 0;
        }


        #endregion

        private void EmitPendingParticles() {

            // There are some particles pending to be added in the Emitter buffer. We add them now
            int numberOfPendingParticles = _obiEmitterShape.distribution.Count;

            if (numberOfPendingParticles <= 0)
                return;

            for (int i = 0; i < numberOfPendingParticles; i++) {

                // If no particles are unused, we end it
                if (_currentParticle >= _obiEmitter.NumParticles - 1)
                    break;

                // Emits one particle per pending entry; _pendingParticlesData is expected to line
                // up by index with the shape's distribution.
                _obiEmitter.EmitParticle(0);
                BornParticleData nextData = _pendingParticlesData[i];

                // Get the index of the emitter actor that all this particles are bound together        
                int _nextParticle = _obiEmitter.particleIndices[++_currentParticle];

                // Save its volume value
                _particleVolumes[_nextParticle] = nextData.volume;

                // Save the remaining volume needed to grow
                // V = D^3 - r^3 * 4/3 * pi
                float radiusGoal = nextData.particleRadius;

                // Volume left to grow is cube minus sphere of the goal radius; for radius 0.5 this
                // is 1 - 0.5236 = 0.4764.
                _growingParticleVolumes[_nextParticle] = Mathf.Pow(radiusGoal * 2, 3) -  (4 * Mathf.PI * radiusGoal *radiusGoal*radiusGoal)/3;
                _growingParticles.Add(_nextParticle);

                // Change the particle rotation to some random
                Quaternion randomRot = UnityEngine.Random.rotation;
                // Rest orientation is set too, so the random rotation is kept as the particle's
                // resting pose.
                _obiSolver.orientations[_nextParticle] = randomRot;
                _obiSolver.restOrientations[_nextParticle] = randomRot;

                // Set the radius correctly
                SetParticleRadius(_nextParticle, nextData.particleRadius);

            }

            // We tell the emitter to emit particles.
            // ToDeformableTerrain: Emitter does not send the new particles physicalProperties info. You need to do it manually
            _obiEmitter.PushDataToSolver(ParticleData.PHYSICAL);

            // Both lists are cleared together to keep their indices aligned for the next batch.
            _obiEmitterShape.distribution.Clear();
            _pendingParticlesData.Clear();

        }

        #region Collider management

        public void RegisterParticleCollider(Collider collider) {

            // Adds a new ObiCollider each call, so registering the same collider twice gives it
            // two.
            ObiCollider obiCollider = collider.gameObject.AddComponent<ObiCollider>();

            if (obiCollider == null) {
                // It will have a different index, but at least it won't do many calculations repeatedly for a wrong object
                obiCollider = collider.gameObject.AddComponent<ObiCollider>();
            }

            if (obiCollider == null) {
                Debug.LogError("Cannot register this collider (" + collider.gameObject.name + " as a particle collider for Obi on DeformableTerrains");
                return;
            }

            if (DefaultObiCollisionMaterial != null) {
                obiCollider.CollisionMaterial = DefaultObiCollisionMaterial;
            }
            
        }
        
        /// <summary>
        /// Method that sets the cargo density after the game is loaded. Useful when loading game as the simulators are created independent from Unity lifecycle
        /// </summary>
        public void SetCargoDensityToAllParticleDetectors() {
            
            ParticleDetector[] detectors = FindObjectsOfType<ParticleDetector>();

            foreach (ParticleDetector detector in detectors)
            {
                detector.density = CargoDensity;
            }            
        }
        #endregion

        

        /// <summary>
        /// On particle killed we modify the count of current particles to be correct after OBI takes the destroy of a particle to slim the total buffer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnParticleKilled(object sender, ObiEmitter.ObiParticleEventArgs e) {
            // Keeps _currentParticle as the index of the last live emitter slot, since the emitter
            // compacts its buffer when a particle dies.
            _currentParticle--;
        }

        /// <summary>
        /// Increase the size of particles until they reach the expected final size.
        /// Reduces the volume to reach until it is completely finished, then the particle does not grow any longer
        /// </summary>
        private void GrowParticles() {

            if(_growingParticles.Count == 0)
            {
                return;
            }

            // Each step grows every particle by the same volume; with fixedDeltaTime 0.02 and
            // GrowingSpeed 0.1 that is 0.002 per step.
            float volumeOffset = Time.fixedDeltaTime * GrowingSpeed;
            // 3/(4π) converts a volume to a cubed radius, from V = 4/3·π·r³.
            float invPI = 3f / (4f * Mathf.PI);
            
            foreach (int solverIndex in _growingParticles)
            {
                // Volume is too small, so there is so much you can grow
                float missingVolume = _growingParticleVolumes[solverIndex];

                // A particle with less left than one step's growth finishes now and is not carried
                // into the next list.
                if (volumeOffset > missingVolume) {
                    _growingParticleVolumes[solverIndex] = 0;                                                
                }
                else {

                    // Reduce the amount of size to grow
                    _growingParticleVolumes[solverIndex] = missingVolume - volumeOffset;
                    _growingParticlesAux.Add(solverIndex);

                }

                // Increase the diameter a little bit according to the reduced volume
                // Vg = 4pi/3 * r^3
                // Vg + offset = 4pi/3 (r+m)^3
                // sphere_r + offset = (Vg + offset * 4/3pi)^(1/3)
                float currentRadius = GetParticleRadius(solverIndex);

                // Adds one step of volume to the current sphere: new r = cbrt(3·ΔV/(4π) + r³). The
                // full step is added even on the final step.
                float newRadius = Mathf.Pow(invPI * volumeOffset + currentRadius*currentRadius*currentRadius, 1f/3);

                // Set the radius in Obi properly
                SetParticleRadius(solverIndex, newRadius);

            }

            // Swap lists and clear it to avoid garbage on RAM
            List<int> aux = _growingParticles;
            // Swapping the two lists avoids allocating a new list every step; the old one is
            // cleared for reuse.
            _growingParticles = _growingParticlesAux;
            _growingParticlesAux = aux;
            _growingParticlesAux.Clear();
        }


        private void OnDestroy()
        {
            _terrainAndContactsDB.Clear();
            _obiSolver.OnCollision -= OnSolverCollisionEvent;
            StopAllCoroutines();
        }

        /// <summary>
        /// Method that runs at the end of the frame after all scripts updated normally. All calls on terrains outside fixed updates are done here to make IsProcessing and such work among all the terrains (so some are not overwritten)
        /// </summary>
        /// <returns></returns>
        private IEnumerator EndOfFrameActions() {

            while (true)
            {
                yield return new WaitForEndOfFrame();

                // Before the first terrain registers, this waits one extra frame but still runs
                // the loops below, which are empty at that time.
                if (!_isInitialized) {
                    yield return null;
                }

                // Terrains run their pre-modifier work, then modifiers, then post-modifier work,
                // all at the end of the frame, so no terrain's processing state is overwritten
                // mid-frame by another.
                foreach (DeformableTerrain terrain in _deformableTerrains)
                {
                    terrain.EndOfFrameActionsPreModifiers();
                }

                foreach (TerrainModifier modifier in _terrainModifiers) {
                    modifier.EndOfFrameActions();
                }

                foreach (DeformableTerrain terrain in _deformableTerrains)
                {
                    terrain.EndOfFrameActionsPostModifiers();
                }
            }
                        
        }

        public void ResetAllTerrains() {

            foreach (DeformableTerrain terrain in _deformableTerrains)
            {
                terrain.Reset();                
            }

        }
        
        /// <summary>
        /// Called when a terrain you know exists is loaded and added to the scene
        /// </summary>
        /// <param name="terrain"></param>
        public void RegisterTerrain(DeformableTerrain terrain) {

            // Ids increase with each registration and are never reused, also after a terrain is
            // unregistered.
            terrain.Initialize(this, _obiSolver, _obiEmitter, ++lastTerrainId);

            _deformableTerrains.Add(terrain);
            UpdateTerrainLayer(terrain);

            // Coroutine that runs some seconds after loading the terrain, as unity takes some time to set all the neighbours
            // Could also be done by Unity Events, but this is easier to implement and less prone to leaks of unren-register
            StartCoroutine(UpdateNeighbourTerrains());

            if (_deformableTerrains.Count > 1) {
                // These checks are done for the second terrain addition onwards
                if (!Mathf.Approximately(terrain.SizeData.ParticleRadius, _maxCommonParticleRadius)) {
                    // This warning is the worst, because all terrains should inherit the particle system their solvers are using.
                    // As the solve result is the same with a warning, I just want to make developers know that this can lead to different volume calculation for different terrain particles
                    Debug.LogWarning("TODO: Particle Radius is different for each deformable terrain associated with the same Solver. This will give differences of volume calculation until this is fixed.");
                }
            }
            else {

                // Starting emitter will also be solved, so we edit it a little
                if (_obiEmitter.EmitterMaterial == null) {
                    Debug.LogError("No emitter material assigned. Cannot initialize the terrain " + terrain.name);
                    // Returning here leaves the terrain in the terrain list but without a contact
                    // entry, and the manager stays uninitialized.
                    return;
                }

                // The material is copied so changing resolution does not alter the shared asset.
                ObiEmitterMaterial emitterMaterial = Instantiate(_obiEmitter.EmitterMaterial);
                // Resolution is the cube of particles per tenth of a unit; a diameter of 0.05
                // gives (1/0.5)³ = 8.
                float resolutionCalculus = Mathf.Pow(1f / ( 10f * terrain.SizeData.ParticleDiameter), 3);
                emitterMaterial.resolution = resolutionCalculus;

                _obiEmitter.EmitterMaterial = emitterMaterial;

                emitterMaterial.CommitChanges();


                // You can initialize ParticleManager once the first terrain is done initializing
                _isInitialized = true;
                OnInitialized?.Invoke (null, null);
            }
            // Keeps the smallest particle radius among all registered terrains.
            _maxCommonParticleRadius = Mathf.Min(_maxCommonParticleRadius, terrain.SizeData.ParticleRadius);

            // We add the database of terrains terrain-contact for the NotifyParticlesImpact callback
            _terrainAndContactsDB.Add(new TerrainContactData(terrain, terrain.Collider));

            // Contact buffers are reset so the new database entry starts with zero counters.
            ClearContactInfo();

            OnTerrainLoaded?.Invoke(terrain.Id);

        }

        public void UnregisterTerrain(DeformableTerrain terrain) {
            // We look for its terrain contacts database to get rid of it. If we do not do it, errors for null pointer exceptions will occur
            TerrainContactData dataToRemove = null;
            foreach (TerrainContactData data in _terrainAndContactsDB) {
                if (data.terrain == terrain) { 
                    dataToRemove = data;
                }
            }

            if (dataToRemove != null) {
                // Removing the entry shifts later indices, which is why buffers are cleared at the
                // end of every collision event instead of holding indices across steps.
                _terrainAndContactsDB.Remove(dataToRemove);
                lastTerrainData = null;
                lastTerrainDBIndex = -1;
            }
            
            OnTerrainUnloaded?.Invoke(terrain.Id);
            _deformableTerrains.Remove(terrain);
        }

        private void UpdateTerrainLayer(DeformableTerrain terrain) {

            // The first terrain's layer becomes the reference for all others.
            if (terrainsLayer == -1) {
                terrainsLayer = terrain.gameObject.layer;
                return;
            }

            if (terrain.gameObject.layer != terrainsLayer) {
                Debug.LogError("All deformable terrains registered in this Deformable Terrains Manager should have the same layer set. " + terrain.gameObject.name + " should have " + LayerMask.LayerToName(terrainsLayer));
            }
        }

        /// <summary>
        /// Update the neighbour terrains unity sets from its own method (after 2-3 frames). This coroutine sets the neighbour terrains, so we can do our calculations.
        /// </summary>
        /// <returns>Coroutine values. Nothing really important</returns>
        private IEnumerator UpdateNeighbourTerrains() {

            if (!FindNeighboursAutomatically) {
                yield break;
            }

            // Unity sets terrain neighbours a few frames after load, so links are read only after
            // this delay.
            yield return new WaitForSeconds(SecondsWaitToDetectNeighbours);
            
            foreach (DeformableTerrain terrain in _deformableTerrains) {

                Terrain inner = terrain.GetComponent<Terrain>();

                // Up neighbours 
                if (inner.topNeighbor != null) {
                    DeformableTerrain top = inner.topNeighbor.GetComponent<DeformableTerrain>();

                    // Links are made only to initialized deformable terrains, and both sides are
                    // set so each pair refers to the other.
                    if (top != null && top.IsInitialized) {
                        top.BottomTerrain = terrain;
                        terrain.TopTerrain= top;
                    }
                }
                
                if(inner.bottomNeighbor != null) {
                    DeformableTerrain bottom = inner.bottomNeighbor.GetComponent<DeformableTerrain>();

                    if (bottom != null && bottom.IsInitialized) {
                        bottom.TopTerrain = terrain;
                        terrain.BottomTerrain = bottom;
                    }
                }

                if (inner.leftNeighbor != null) {
                    DeformableTerrain left = inner.leftNeighbor.GetComponent<DeformableTerrain>();

                    if (left != null && left.IsInitialized) {
                        left.RightTerrain = terrain;
                        terrain.LeftTerrain = left;
                    }
                }

                if (inner.rightNeighbor != null) {
                    DeformableTerrain right = inner.rightNeighbor.GetComponent<DeformableTerrain>();

                    if (right != null && right.IsInitialized) {
                        right.LeftTerrain = terrain;
                        terrain.RightTerrain= right;
                    }
                }

                // Secondary neighbours (up right up left down right down left)
                if (inner.topNeighbor != null && inner.topNeighbor.leftNeighbor != null) {
                    DeformableTerrain upLeft = inner.topNeighbor.leftNeighbor.GetComponent<DeformableTerrain>();

                    if (upLeft != null && upLeft.IsInitialized) {
                        upLeft.BottomRightTerrain = terrain;
                        terrain.TopLeftTerrain = upLeft;
                    }
                }

                // A diagonal is reached through either side path, so it is still found when one of
                // the two straight neighbours is missing.
                if (inner.leftNeighbor != null && inner.leftNeighbor.topNeighbor != null) {
                    DeformableTerrain upLeft = inner.leftNeighbor.topNeighbor.GetComponent<DeformableTerrain>();

                    if (upLeft != null && upLeft.IsInitialized) {
                        upLeft.BottomRightTerrain = terrain;
                        terrain.TopLeftTerrain = upLeft;
                    }
                }

                if (inner.topNeighbor != null && inner.topNeighbor.rightNeighbor != null) {
                    DeformableTerrain upRight = inner.topNeighbor.rightNeighbor.GetComponent<DeformableTerrain>();

                    if (upRight != null && upRight.IsInitialized) {
                        upRight.BottomLeftTerrain = terrain;
                        terrain.TopRightTerrain= upRight;
                    }
                }

                if (inner.rightNeighbor != null && inner.rightNeighbor.topNeighbor != null) {
                    DeformableTerrain upRight = inner.rightNeighbor.topNeighbor.GetComponent<DeformableTerrain>();

                    if (upRight != null && upRight.IsInitialized) {
                        upRight.BottomLeftTerrain = terrain;
                        terrain.TopRightTerrain = upRight;
                    }
                }

                if (inner.bottomNeighbor != null && inner.bottomNeighbor.leftNeighbor != null) {
                    DeformableTerrain upRight = inner.bottomNeighbor.leftNeighbor.GetComponent<DeformableTerrain>();

                    if (upRight != null && upRight.IsInitialized) {
                        upRight.TopRightTerrain = terrain;
                        terrain.BottomLeftTerrain = upRight;
                    }
                }

                 if (inner.leftNeighbor != null && inner.leftNeighbor.bottomNeighbor != null) {
                    DeformableTerrain downLeft = inner.leftNeighbor.bottomNeighbor.GetComponent<DeformableTerrain>();

                    if (downLeft != null && downLeft.IsInitialized) {
                        downLeft.TopRightTerrain = terrain;
                        terrain.BottomLeftTerrain = downLeft;
                    }
                }

               

                if (inner.bottomNeighbor != null && inner.bottomNeighbor.rightNeighbor != null) {
                    DeformableTerrain downRight = inner.bottomNeighbor.rightNeighbor.GetComponent<DeformableTerrain>();

                    if (downRight != null && downRight.IsInitialized) {
                        downRight.TopLeftTerrain = terrain;
                        terrain.BottomRightTerrain = downRight;
                    }
                }

                if (inner.rightNeighbor != null && inner.rightNeighbor.bottomNeighbor != null) {
                    DeformableTerrain downRight = inner.rightNeighbor.bottomNeighbor.GetComponent<DeformableTerrain>();

                    if (downRight != null && downRight.IsInitialized) {
                        downRight.TopLeftTerrain = terrain;
                        terrain.BottomRightTerrain = downRight;
                    }
                }

            }
        }


        /// <summary>
        /// We send a collider and search for the deformable terrain this collider intersects on the maximum range
        /// </summary>
        /// <param name="collider">The collider to check against all terrains</param>
        /// <returns>A deformable terrain the collider intersects with, or null if does not interesect with any</returns>
        public DeformableTerrain GetNearestTerrain(Collider collider) {
            foreach (var terrain in _deformableTerrains)
            {
                // Returns the first terrain in registration order whose bounds intersect, not the
                // nearest by distance.
                if (terrain.MaximumBounds.Intersects(collider.bounds))
                    return terrain;
            }
            return null;
        }

        /// <summary>
        /// We send a position and search for the deformable terrain this position is over
        /// </summary>
        /// <param name="position">The Vector3 to check</param>
        /// <returns>A deformable terrain this position is over, or null if is in the border or limit or not the current terrain</returns>
        public DeformableTerrain GetUnderneathTerrain(Vector3 position) {

            foreach (DeformableTerrain terrain in _deformableTerrains) {
                // Only x and z are tested, so height does not matter.
                if (terrain.IsPositionOverTerrain(position.x, position.z)) {
                    return terrain;
                }

            }

            return null;
        }

        /// <summary>
        /// We send an id and search for the deformable terrain with that id
        /// </summary>
        /// <param name="id">The id number to check</param>
        /// <returns>A deformable terrain with that id, or null if does not find any</returns>
        public DeformableTerrain GetTerrain(int id) {

            foreach (var terrain in _deformableTerrains)
            {
                if (terrain.Id == id) {
                    return terrain;
                }
            }

            return null;
        }

        /// <summary>
        /// Terrain modifiers are all the objects that change the terrains on runtime, normally by erasing terrain its presence on a bounding shape (like a SphereTerrainModifier)
        /// </summary>
        /// <param name="modifier"></param>
        public void RegisterTerrainModifier(TerrainModifier modifier) {
            _terrainModifiers.Add(modifier);
            modifier.OnTerrainCut += OnTerrainCut;
            modifier.Manager = this;
            modifier.IsInitialized = true;
        }

        public void UnregisterTerrainModifier(TerrainModifier modifier) {
            _terrainModifiers.Remove(modifier);            
        }

        private void OnTerrainCut(DeformableTerrain terrain, int x, int z, float distance) {
            terrain.Cut(_pendingParticlesData, x, z, distance, false);
        }

        /// <summary>
        /// Best terrain contact for one solver particle in the current collision event; distance
        /// float.MaxValue means none.
        /// </summary>
        public struct ContactData
        {
            public DeformableTerrain terrain;
            public float distance;
            public int terrainDBIndex;

            public ContactData(DeformableTerrain terrain, float distance, int terrainDB)
            {
                this.terrain = terrain;
                this.distance = distance;
                this.terrainDBIndex = terrainDB;
            }

        }

        /// <summary>
        /// Pending particle data: the volume it carries and the radius it grows to.
        /// </summary>
        public struct BornParticleData
        {
            public float volume;
            public float particleRadius;

            public BornParticleData(float vol, float goalSize)
            {
                this.volume = vol;
                this.particleRadius = goalSize;
            }
        }


        // The class key is the terrain the contact belongs to, and then several contact info can exist. This class is needed to access them afterwards and for inner functioning too.
        // It basically stores each terrain and and among other things a collider from unity directly
        private class TerrainContactData
        {
            public DeformableTerrain terrain;
            public TerrainCollider collider;

            /// <summary>
            /// counter counts contacts in the first pass and is the write cursor in the second;
            /// sliceStart and sliceEnd are an inclusive range in _contactIndices.
            /// </summary>
            public int counter;
            public int sliceStart;
            public int sliceEnd;

            public TerrainContactData(DeformableTerrain terrain, TerrainCollider collider)
            {
                this.terrain = terrain;
                this.collider = collider;
            }

        }
    }
}
