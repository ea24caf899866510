/*
 * Plays back particle transforms delivered by a TransformDataCompressor event and draws them with
 * GPU instancing. Each batch is turned into per-particle position, rotation, scale and alive flags
 * and queued with its time stamp, which also resets a playback clock. Update advances that clock,
 * steps the From/To pair once the clock passes the oldest queued stamp, interpolates the
 * particles, and fills chunks of up to 1024 matrices for drawing. The two queues stay in step
 * because they are only filled together and emptied together.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticleDataRenderer : MonoBehaviour
{
    private TransformDataCompressor compressor;
    public float delay = 1f;
    public float maxDelay = 1f;
    private bool unescaledtime;
    private bool initialized;
    private Matrix4x4[][] matrices;
    const int RENDERER_LIMIT_SIZE = 1024;
    private Vector3 position, scale, particleSize = new Vector3(1, 1, 1);
    private Quaternion rotation;

    private Queue<InterpolationData[]> dataQueue;
    private Queue<float> TimeStampsQueue;

    private InterpolationPackage FromPackage, ToPackage;

    private Mesh particleMesh;
    private Material particleMaterial;
    private struct InterpolationPackage
    {
        public InterpolationData[] InterpolationData;
        public float TimeStamp;
        public InterpolationPackage(InterpolationData[] _interpolationData, float _timeStamp)
        {
            InterpolationData = new InterpolationData[_interpolationData.Length];
            Array.Copy(_interpolationData, InterpolationData, InterpolationData.Length);
            TimeStamp = _timeStamp;
        }


    }

    private struct InterpolationData
    {
        public Vector3 position, scale;
        public Quaternion rotation;
        public bool isAlive;
    }
    private float syncTime;
    private bool firstMessageReceived;
    private int particlesAlive, matricesArrayIndex;
    private float time, deltaTime;

    public void Init(TransformDataCompressor _dataCompressor, Mesh _particleMesh, Material _particleMaterial, int maxParticles, float particleDiameter, bool _unescaledTime)
    {
        if (!initialized)
        {
            compressor = _dataCompressor;
            particleMesh = _particleMesh;
            particleMaterial = _particleMaterial;
            dataQueue = new Queue<InterpolationData[]>();
            TimeStampsQueue = new Queue<float>();

            // One chunk per 1024 particles, rounded up: 2500 particles give three arrays of 1024
            // matrices. More alive particles than this capacity would index past the last chunk.
            matrices = new Matrix4x4[Mathf.CeilToInt((float)maxParticles / RENDERER_LIMIT_SIZE)][];
            for (int i = 0; i < matrices.Length; i++)
            {
                matrices[i] = new Matrix4x4[RENDERER_LIMIT_SIZE];
            }

            particleDiameter /= 2F;
            particleSize = new Vector3(particleDiameter, particleDiameter, particleDiameter);
            unescaledtime = _unescaledTime;

            compressor.OnDataUpdated += OnDataUpdated;
            initialized = true;
        }
    }

    public void ClearData()
    {
        dataQueue.Clear();
        TimeStampsQueue.Clear();
        // With both packages emptied, Update waits for two queued batches and their first stamp
        // before it interpolates again.
        FromPackage.InterpolationData = null;
        ToPackage.InterpolationData = null;
    }

    public bool Pause { get; set; }

    private void OnDataUpdated(TransformDataCompressor.ProcessedTransformData[] _processedData, float _timeStamp)
    {
        if (!firstMessageReceived)
        {
            firstMessageReceived = true;
        }
        // Each batch re-anchors the playback clock delay seconds behind its stamp. A batch stamped
        // 10.0 with delay 1 sets the clock to 9.0, which then advances with frame time until the
        // next batch.
        syncTime = _timeStamp - delay;
        dataQueue.Enqueue(GetInterpolationData(_processedData));
        TimeStampsQueue.Enqueue(_timeStamp);
    }

    private InterpolationData[] GetInterpolationData(TransformDataCompressor.ProcessedTransformData[] _transformDatas)
    {
        var interpolationData = new InterpolationData[_transformDatas.Length];
        for (int i = 0; i < interpolationData.Length; i++)
        {
            interpolationData[i].position = _transformDatas[i].newPosition;
            interpolationData[i].rotation = _transformDatas[i].newRotation;
            interpolationData[i].scale = new Vector3(_transformDatas[i].newScale, _transformDatas[i].newScale, _transformDatas[i].newScale);
            interpolationData[i].isAlive = _transformDatas[i].state == TransformDataCompressor.transformState.Alive;
        }
        return interpolationData;
    }

    void Update()
    {
        if (firstMessageReceived)
        {
            if (!Pause)
            {
                if (unescaledtime)
                {
                    syncTime += Time.unscaledDeltaTime;
                    deltaTime += Time.unscaledDeltaTime;
                }
                else
                {
                    syncTime += Time.deltaTime;
                    deltaTime += Time.deltaTime;
                }

                if (TimeStampsQueue.Count > 0)
                {
                    // When either package is missing and two batches wait, both are filled at
                    // once. Otherwise one batch is popped and the old To becomes From. At most one
                    // step happens per frame, however many stamps the clock has passed.
                    if (syncTime >= TimeStampsQueue.Peek() && (FromPackage.InterpolationData == null || ToPackage.InterpolationData == null) && TimeStampsQueue.Count >= 2)
                    {
                        deltaTime = 0;
                        FromPackage = Dequeue();
                        ToPackage = Dequeue();
                    }
                    else if (syncTime >= TimeStampsQueue.Peek())
                    {
                        deltaTime = 0;
                        FromPackage = ToPackage;
                        ToPackage = Dequeue();
                    }
                }

                if (FromPackage.InterpolationData != null)
                {
                    // Fraction of the way from From to To: with stamps 9.0 and 9.1 and 0.05 s
                    // since the step, time is 0.5. Unity's Lerp and Slerp clamp it, so particles
                    // hold at To past 1.
                    time = deltaTime / (ToPackage.TimeStamp - FromPackage.TimeStamp);
                    particlesAlive = 0;
                    matricesArrayIndex = 0;
                    // From is indexed by To's length, so From must hold at least as many entries.
                    // Only particles alive in From are drawn; To's alive flags are not read.
                    for (int particle = 0; particle < ToPackage.InterpolationData.Length; particle++)
                    {
                        // Alive particles are packed densely: at particlesAlive 1499, the matrix
                        // goes to chunk 1, slot 475.
                        matricesArrayIndex = particlesAlive / RENDERER_LIMIT_SIZE;
                        if (FromPackage.InterpolationData[particle].isAlive)
                        {
                            position = Vector3.Lerp(FromPackage.InterpolationData[particle].position, ToPackage.InterpolationData[particle].position, time);
                            // An absolute dot above 0.9 means the rotations are close, with q and
                            // -q counted as equal. Otherwise To's rotation is overwritten with
                            // From's, so the particle keeps From's rotation instead of swinging.
                            // That write stays in the package.
                            ToPackage.InterpolationData[particle].rotation = Math.Abs(Quaternion.Dot(FromPackage.InterpolationData[particle].rotation, ToPackage.InterpolationData[particle].rotation)) > 0.9f ?
                                                                             ToPackage.InterpolationData[particle].rotation : FromPackage.InterpolationData[particle].rotation;
                            rotation = Quaternion.Slerp(FromPackage.InterpolationData[particle].rotation, ToPackage.InterpolationData[particle].rotation, time);
                            scale = Vector3.Lerp(FromPackage.InterpolationData[particle].scale, ToPackage.InterpolationData[particle].scale, time);
                            matrices[matricesArrayIndex][particlesAlive - (matricesArrayIndex * RENDERER_LIMIT_SIZE)].SetTRS(position, rotation, scale);
                            particlesAlive++;
                        }
                    }

                }
            }
            // Drawing sits outside the pause check, so while paused the last computed matrices are
            // drawn again.
            int particlesToDraw = particlesAlive;
            if (particlesToDraw > 0)
            {
                for (int i = 0; i <= matricesArrayIndex; i++)
                {
                    // Each call draws up to 1024 instances from one chunk: 1500 alive particles
                    // give calls of 1024 and 476.
                    Graphics.DrawMeshInstanced(particleMesh, 0, particleMaterial, matrices[i], Math.Min(RENDERER_LIMIT_SIZE, particlesToDraw));
                    particlesToDraw -= RENDERER_LIMIT_SIZE;
                }
            }
        }
    }

    private InterpolationPackage Dequeue()
    {
        return new InterpolationPackage(dataQueue.Dequeue(), TimeStampsQueue.Dequeue());
    }
    private void OnDestroy()
    {
        if (compressor != null)
        {
            compressor.OnDataUpdated -= OnDataUpdated;
        }
    }
}
