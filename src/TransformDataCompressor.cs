/*
 * Packs per-Id transform state into small messages and rebuilds it on the other end. The sender
 * calls GetCompressedData with absolute transforms; each call ages every slot, updates the slots
 * named in the batch, then emits a rolling window of entries with full positions and the rest as
 * byte-quantized position deltas. The receiver passes those arrays and the same time stamp to
 * ProcessTransformsData, which dequantizes them and advances its own slots. Both ends share the
 * Alive/Schrodinger/Dead ageing, a slot array indexed by Id, and a delta range scaled by the time
 * since the previous call.
 */
using UnityEngine;


public class TransformDataCompressor
{
    /// <summary>
    /// One ConvertToByte code per axis, each in 0..254 for in-range input.
    /// </summary>
    public struct ByteVector3
    {
        public byte x;
        public byte y;
        public byte z;
    }
    /// <summary>
    /// Entry for an Id outside the correction window; position is only a quantized delta, so the
    /// receiver needs the previous position.
    /// </summary>
    public struct CompressedTransformsData
    {
        public ByteVector3 deltaPosition;
        public ByteVector3 rotation;
        public byte scale;
        public short Id;
    }
    /// <summary>
    /// Entry for an Id inside the correction window, carrying the full-precision position so
    /// accumulated delta error is reset.
    /// </summary>
    public struct PositionTransformDataCorrector
    {
        public Vector3 position;
        public ByteVector3 rotation;
        public byte scale;
        public short Id;
    }
    /// <summary>
    /// Input to both update paths; on the receiving side position is a delta unless
    /// isPositionCorrection is set.
    /// </summary>
    public struct RawTransformData
    {
        public Vector3 position;
        public Quaternion rotation;
        public float scale;
        public short Id;
        public bool isPositionCorrection;
    }
    /// <summary>
    /// Per-Id slot whose last* and new* pairs bracket the latest interval, for blending with
    /// NormalizedTimeBetweenDatas.
    /// </summary>
    public struct ProcessedTransformData
    {
        public Vector3 lastPosition;
        public Vector3 deltaPosition;
        public Vector3 newPosition;
        public Quaternion lastRotation;
        public Quaternion newRotation;
        public float lastScale;
        public float newScale;
        public transformState state;
    }
    /// <summary>
    /// Each update ages Alive to Schrodinger and Schrodinger to Dead before applying the batch, so
    /// an Id absent from one call takes the Dead branch when it next appears.
    /// </summary>
    public enum transformState : byte { Dead = 0, Schrodinger = 1, Alive = 2 }
    public delegate void DataUpdated(ProcessedTransformData[] transformData, float timeStamp);
    /// <summary>
    /// Receives the full slot array, Dead slots included, and lastTimeStamp after every update.
    /// </summary>
    public DataUpdated OnDataUpdated;

    /// <summary>
    /// Overwritten by the constructor; sets the delta range per second.
    /// </summary>
    float maxMetersPerSecond = 5;
    /// <summary>
    /// Delta quantization range, maxMetersPerSecond times seconds since the previous call: 5 m/s
    /// and 0.1 s give ±0.5 m.
    /// </summary>
    float MaxMetersPerIteration;
    /// <summary>
    /// Divides the batch size and sets the lower bound of the correction window size in
    /// GetCompressedData.
    /// </summary>
    float timesPerSecond;
    /// <summary>
    /// Scale is quantized to ±maxParticleSize.
    /// </summary>
    float maxParticleSize;

    /// <summary>
    /// True selects Time.realtimeSinceStartup, false Time.timeSinceLevelLoad.
    /// </summary>
    bool unescaledTime;

    /// <summary>
    /// 254 steps put 0 exactly on code 127, so a zero delta survives quantization.
    /// </summary>
    float evenByte = 254;
    /// <summary>
    /// Seconds between the last two time stamps.
    /// </summary>
    float normalicer;
    float lastTimeStamp;

    /// <summary>
    /// Indexed directly by Id, so every Id must lie in 0..maxTransforms-1.
    /// </summary>
    ProcessedTransformData[] processedData;
    /// <summary>
    /// Ids of the latest batch in batch order, reallocated each update.
    /// </summary>
    short[] activeParticlesID;

    /// <summary>
    /// Index in the batch where the next correction window starts.
    /// </summary>
    int minArrayposition = 0;
    bool initialized = false;
    /// <summary>
    /// Sizes the slot array once; every slot starts Dead because the default state value is 0.
    /// </summary>
    public TransformDataCompressor(float _maxMetersPerSecond, int maxTransforms, float _timesPerSecond, float _maxParticleSize, bool _unescaledTime)
    {
        if (!initialized)
        {
            maxMetersPerSecond = _maxMetersPerSecond;
            processedData = new ProcessedTransformData[maxTransforms];
            timesPerSecond = _timesPerSecond;
            maxParticleSize = _maxParticleSize;
            unescaledTime = _unescaledTime;
            initialized = true;
        }
    }

    /// <summary>
    /// Sender step per tick; the out timeStamp must reach ProcessTransformsData unchanged so both
    /// ends compute the same delta range.
    /// </summary>
    public void GetCompressedData(RawTransformData[] rawData, out CompressedTransformsData[] compressed, out PositionTransformDataCorrector[] correctors, out float timeStamp)
    {
        // Wraps the window to the start once it has reached the end or the batch has shrunk.
        minArrayposition = minArrayposition < rawData.Length ? minArrayposition : 0;

        if (unescaledTime)
            timeStamp = Time.realtimeSinceStartup;
        else
            timeStamp = Time.timeSinceLevelLoad;

        // On the first call lastTimeStamp is 0, so the range spans all time since the clock's
        // zero.
        normalicer = timeStamp - lastTimeStamp;
        MaxMetersPerIteration = maxMetersPerSecond * normalicer;
        lastTimeStamp = timeStamp;

        // Slots are updated before recording because both recorders read deltas and positions from
        // processedData.
        UpdateProcessedDataList(rawData, true);

        // Window size is floor(count / timesPerSecond) but at least (int)timesPerSecond: 100
        // entries at 10 give 10, and 30 entries at 10 also give 10.
        int itterationMaxValue = Mathf.FloorToInt(rawData.Length / timesPerSecond) < (int)timesPerSecond ? (int)timesPerSecond : Mathf.FloorToInt(rawData.Length / timesPerSecond);
        // The window end is clamped to the batch length: 30 entries, size 10 and start 20 give
        // [20,30), and the next call wraps to 0.
        int itterationTargetValue = itterationMaxValue + minArrayposition > rawData.Length ? rawData.Length : itterationMaxValue + minArrayposition;

        // Entries inside the window go out as correctors and all others as compressed deltas, so
        // each entry is sent exactly once per call.
        compressed = RecordCompressedData(rawData, minArrayposition, itterationTargetValue);
        correctors = RecordCorrectorsData(rawData, minArrayposition, itterationTargetValue);

        // The next call continues where this window ended.
        minArrayposition = itterationTargetValue;
    }
    
    /// <summary>
    /// Receiver step; expects the arrays and stamp from one GetCompressedData call.
    /// </summary>
    public void ProcessTransformsData(CompressedTransformsData[] _recordData, PositionTransformDataCorrector[] _correctorData, float _timeStamp)
    {
        // The delta range matches the sender's only when the previous stamp processed here equals
        // the one the sender used before.
        normalicer = _timeStamp - lastTimeStamp;
        MaxMetersPerIteration = maxMetersPerSecond * normalicer;
        lastTimeStamp = _timeStamp;


        // Compressed entries decode to deltas and correctors to absolute positions before the
        // slots are updated.
        UpdateProcessedDataList(DecompressData(_recordData, _correctorData), false);
    }

    public ProcessedTransformData[] GetProcessedData { get { return processedData; } }

    public short[] GetActiveParticlesIDs { get { return activeParticlesID; } }

    /// <summary>
    /// Fraction of the last interval elapsed at _timeStamp: a 0.1 s interval and a stamp 0.05 s
    /// later give 0.5; a zero interval yields infinity or NaN.
    /// </summary>
    public float NormalizedTimeBetweenDatas(float _timeStamp)
    {
        return ((_timeStamp - lastTimeStamp) / normalicer);
    }

    /// <summary>
    /// Ages all slots, then updates one slot per batch entry by the sender or receiver rule, then
    /// notifies.
    /// </summary>
    void UpdateProcessedDataList(RawTransformData[] rawData, bool _server)
    {
        activeParticlesID = new short[rawData.Length];
        // PreProcessData and the update methods take this by value, so here it stays a default
        // struct and serves only as a starting value.
        ProcessedTransformData _newProcessedData = new ProcessedTransformData();
        PreProcessData(_newProcessedData);

        for (int i = 0; i < rawData.Length; i++)
        {
            activeParticlesID[i] = rawData[i].Id;

            if (_server)
            {
                // A repeated Id in one batch finds its slot already Alive, which no case matches,
                // so the first entry's values stand.
                processedData[rawData[i].Id] = ServerUpdatePositionAndRotation(processedData[rawData[i].Id], rawData[i], _newProcessedData);
            }
            else
            {
                processedData[rawData[i].Id] = ClientUpdatePositionAndRotation(processedData[rawData[i].Id], rawData[i], _newProcessedData);
            }
        }

        if (OnDataUpdated != null)
            OnDataUpdated(processedData, lastTimeStamp);

    }
    /// <summary>
    /// Ageing step; Dead slots stay Dead.
    /// </summary>
    void PreProcessData(ProcessedTransformData _newProcessedData)
    {
        for (int i = 0; i < processedData.Length; i++)
        {
            // Starts from the slot's current values so only the state changes.
            _newProcessedData = processedData[i];

            switch (processedData[i].state)
            {
                case transformState.Schrodinger:
                    _newProcessedData.state = transformState.Dead;
                    break;
                case transformState.Alive:
                    _newProcessedData.state = transformState.Schrodinger;
                    break;
            }

            processedData[i] = _newProcessedData;
        }
    }

    /// <summary>
    /// Sender rule: newPosition always equals the raw position, and deltaPosition is what the
    /// compressed message carries.
    /// </summary>
    ProcessedTransformData ServerUpdatePositionAndRotation(ProcessedTransformData processedData, RawTransformData rawData, ProcessedTransformData _newProcessedData)
    {
        _newProcessedData = processedData;
        switch (processedData.state)
        {
            case transformState.Dead:
                {
                    // A new slot stores its whole position as the delta from zero, so lastPosition
                    // plus deltaPosition still equals the raw position.
                    _newProcessedData.lastPosition = Vector3.zero;
                    _newProcessedData.deltaPosition = rawData.position;
                    _newProcessedData.newPosition = _newProcessedData.deltaPosition;
                    _newProcessedData.lastRotation = rawData.rotation;
                    _newProcessedData.newRotation = rawData.rotation;
                    _newProcessedData.lastScale = rawData.scale;
                    _newProcessedData.newScale = rawData.scale;
                    _newProcessedData.state = transformState.Alive;
                }
                break;
            case transformState.Schrodinger:
                {
                    // last plus delta is the previous newPosition, so the new delta is the
                    // movement since then: from (1,0,0) to raw (1.2,0,0) gives (0.2,0,0).
                    _newProcessedData.lastPosition = _newProcessedData.lastPosition + _newProcessedData.deltaPosition;
                    _newProcessedData.deltaPosition = rawData.position - _newProcessedData.lastPosition;
                    _newProcessedData.newPosition = _newProcessedData.lastPosition + _newProcessedData.deltaPosition;

                    _newProcessedData.lastRotation = _newProcessedData.newRotation;
                    _newProcessedData.newRotation = rawData.rotation;

                    _newProcessedData.lastScale = _newProcessedData.newScale;
                    _newProcessedData.newScale = rawData.scale;

                    _newProcessedData.state = transformState.Alive;
                }
                break;
        }
        return _newProcessedData;
    }

    /// <summary>
    /// Receiver rule: correctors snap the slot to the received absolute position with zero delta,
    /// while deltas extend the previous newPosition.
    /// </summary>
    ProcessedTransformData ClientUpdatePositionAndRotation(ProcessedTransformData processedData, RawTransformData rawData, ProcessedTransformData _newProcessedData)
    {
        if (rawData.isPositionCorrection)
        {
            switch (processedData.state)
            {
                case transformState.Dead:
                    {
                        // A new slot starts at the absolute position with no motion.
                        _newProcessedData.lastPosition = rawData.position;
                        _newProcessedData.deltaPosition = Vector3.zero;
                        _newProcessedData.newPosition = _newProcessedData.lastPosition;
                        _newProcessedData.lastRotation = rawData.rotation;
                        _newProcessedData.newRotation = rawData.rotation;
                        _newProcessedData.lastScale = rawData.scale;
                        _newProcessedData.newScale = rawData.scale;
                        _newProcessedData.state = transformState.Alive;
                    }
                    break;
                case transformState.Schrodinger:
                    {
                        // Position snaps with no blend, while rotation and scale keep the previous
                        // value in last* for blending.
                        _newProcessedData.lastPosition = rawData.position;
                        _newProcessedData.deltaPosition = Vector3.zero;
                        _newProcessedData.newPosition = rawData.position;

                        _newProcessedData.lastRotation = processedData.newRotation;
                        _newProcessedData.newRotation = rawData.rotation;

                        _newProcessedData.lastScale = processedData.newScale;
                        _newProcessedData.newScale = rawData.scale;

                        _newProcessedData.state = transformState.Alive;
                    }
                    break;
            }

            rawData.isPositionCorrection = false;
        }
        else
        {
            switch (processedData.state)
            {
                case transformState.Dead:
                    {
                        // A Dead slot reached by a delta entry takes the decoded value as its
                        // position as it stands.
                        _newProcessedData.lastPosition = rawData.position;
                        _newProcessedData.deltaPosition = Vector3.zero;
                        _newProcessedData.newPosition = _newProcessedData.lastPosition;
                        _newProcessedData.lastRotation = rawData.rotation;
                        _newProcessedData.newRotation = rawData.rotation;
                        _newProcessedData.lastScale = rawData.scale;
                        _newProcessedData.newScale = rawData.scale;
                        _newProcessedData.state = transformState.Alive;
                    }
                    break;
                case transformState.Schrodinger:
                    {
                        // Previous newPosition (5,0,0) plus decoded delta (0.1,0,0) gives
                        // (5.1,0,0).
                        _newProcessedData.lastPosition = processedData.newPosition;
                        _newProcessedData.deltaPosition = rawData.position;
                        _newProcessedData.newPosition = _newProcessedData.lastPosition + _newProcessedData.deltaPosition;

                        _newProcessedData.lastRotation = processedData.newRotation;
                        _newProcessedData.newRotation = rawData.rotation;

                        _newProcessedData.lastScale = processedData.newScale;
                        _newProcessedData.newScale = rawData.scale;

                        _newProcessedData.state = transformState.Alive;
                    }
                    break;
            }
        }
        return _newProcessedData;
    }

    /// <summary>
    /// Builds delta entries for the batch positions outside [min, max), in batch order.
    /// </summary>
    CompressedTransformsData[] RecordCompressedData(RawTransformData[] rawdata, int min, int max)
    {
        // Length is the batch length minus the window length.
        CompressedTransformsData[] data = new CompressedTransformsData[rawdata.Length - max + min];
        int _j = 0;
        for (short i = 0; i < rawdata.Length; i++)
        {
            if (i < min || i >= max)
            {
                data[_j].Id = rawdata[i].Id;
                // Deltas are quantized to ±MaxMetersPerIteration, so a larger move is clamped to
                // the range end until the next corrector.
                data[_j].deltaPosition = ConvertToByteVector3(processedData[rawdata[i].Id].deltaPosition, MaxMetersPerIteration);
                data[_j].rotation = ConvertToByteVector3(processedData[rawdata[i].Id].newRotation);
                data[_j].scale = ConvertToByte(processedData[rawdata[i].Id].newScale, maxParticleSize);
                _j++;
            }

        }

        return data;
    }

    PositionTransformDataCorrector[] RecordCorrectorsData(RawTransformData[] rawdata, int min, int max)
    {
        // Length is the window length; positions go out unquantized.
        PositionTransformDataCorrector[] radarData = new PositionTransformDataCorrector[max - min];
        int _j = 0;
        for (short i = 0; i < rawdata.Length; i++)
        {
            if (i >= min && i < max)
            {
                radarData[_j].Id = rawdata[i].Id;
                radarData[_j].position = processedData[rawdata[i].Id].newPosition;
                radarData[_j].rotation = ConvertToByteVector3(processedData[rawdata[i].Id].newRotation);
                radarData[_j].scale = ConvertToByte(processedData[rawdata[i].Id].newScale, maxParticleSize);
                _j++;
            }
        }

        return radarData;
    }

    /// <summary>
    /// Compressed entries fill the front and correctors follow, flagged with isPositionCorrection.
    /// </summary>
    RawTransformData[] DecompressData(CompressedTransformsData[] compressedData, PositionTransformDataCorrector[] correctorData)
    {
        RawTransformData[] data = new RawTransformData[compressedData.Length + correctorData.Length];
        for (int i = 0; i < compressedData.Length; i++)
        {
            data[i].Id = compressedData[i].Id;
            // Uses the MaxMetersPerIteration that ProcessTransformsData sets just before this
            // call.
            data[i].position = ConvertByteVector3ToVector3(compressedData[i].deltaPosition, MaxMetersPerIteration);
            data[i].rotation = ConvertByteVector3ToQuaternion(compressedData[i].rotation);
            data[i].scale = ConvertByteToFloat(compressedData[i].scale, maxParticleSize);
        }
        int j = 0;
        for (int i = compressedData.Length; i < data.Length; i++)
        {
            data[i].Id = correctorData[j].Id;
            data[i].position = correctorData[j].position;
            data[i].rotation = ConvertByteVector3ToQuaternion(correctorData[j].rotation);
            data[i].scale = ConvertByteToFloat(correctorData[j].scale, maxParticleSize);
            data[i].isPositionCorrection = true;
            j++;
        }

        return data;
    }


    /// <summary>
    /// Maps [-maxValue, maxValue] linearly onto 0..254 and clamps values outside it: maxValue 0.5
    /// and value 0.1 give 0.6 × 254 = 152.4, rounded to 152.
    /// </summary>
    byte ConvertToByte(float value, float maxValue = 1)
    {
        float _workingValue = value > maxValue ? 1f : (value / maxValue / 2 + 0.5f);
        _workingValue = _workingValue < 0f ? 0f : _workingValue;

        return (byte)Mathf.RoundToInt(_workingValue * evenByte);
    }

    ByteVector3 ConvertToByteVector3(Vector3 vector, float maxValue)
    {
        ByteVector3 byteVector;

        byteVector.x = ConvertToByte(vector.x, maxValue);
        byteVector.y = ConvertToByte(vector.y, maxValue);
        byteVector.z = ConvertToByte(vector.z, maxValue);

        return byteVector;
    }

    /// <summary>
    /// Packs only x, y and z; the decoder rebuilds w from unit length.
    /// </summary>
    ByteVector3 ConvertToByteVector3(Quaternion quaternion)
    {
        ByteVector3 byteVector;

        // q and -q are the same rotation; flipping so w is non-negative lets the decoder take the
        // positive square root.
        if (quaternion.w >= 0)
        {
            byteVector.x = ConvertToByte(quaternion.x);
            byteVector.y = ConvertToByte(quaternion.y);
            byteVector.z = ConvertToByte(quaternion.z);
        }
        else
        {
            byteVector.x = ConvertToByte(-quaternion.x);
            byteVector.y = ConvertToByte(-quaternion.y);
            byteVector.z = ConvertToByte(-quaternion.z);
        }

        return byteVector;
    }

    /// <summary>
    /// Inverse of ConvertToByte: code 152 with maxvalue 0.5 gives (152/254 − 0.5) × 1 ≈ 0.098, and
    /// code 127 gives exactly 0.
    /// </summary>
    float ConvertByteToFloat(byte value, float maxvalue = 1)
    {
        return ((value / evenByte - 0.5f) * maxvalue * 2);
    }

    Vector3 ConvertByteVector3ToVector3(ByteVector3 byteVector, float maxvalue)
    {
        Vector3 vector;
        vector.x = ConvertByteToFloat(byteVector.x, maxvalue);
        vector.y = ConvertByteToFloat(byteVector.y, maxvalue);
        vector.z = ConvertByteToFloat(byteVector.z, maxvalue);

        return vector;
    }

    /// <summary>
    /// Components come back within ±1 in steps of about 0.0079.
    /// </summary>
    Quaternion ConvertByteVector3ToQuaternion(ByteVector3 byteVector)
    {
        Quaternion res = new Quaternion();
        res.x = ConvertByteToFloat(byteVector.x);
        res.y = ConvertByteToFloat(byteVector.y);
        res.z = ConvertByteToFloat(byteVector.z);

        // If the quantized xyz has length squared above 1, w is clamped to zero.

        // w = sqrt(1 - |xyz|²). Max keeps the root defined when rounding pushes the sum slightly
        // past 1, and Normalize absorbs the remaining error.
        float f = 1 - (res.x * res.x + res.y * res.y + res.z * res.z);
        res.w = Mathf.Sqrt(Mathf.Max(f, 0f));

        return Quaternion.Normalize(res);
    }
}
