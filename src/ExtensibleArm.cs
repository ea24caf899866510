/*
 * Slides a chain of child transforms along one local axis so the sections telescope to the length
 * in ArmLength, in edit mode as well as play mode. On enable it records each section's resting
 * coordinate, the gaps between neighbours, and the shortest and longest reach, then resets
 * ArmLength to the shortest. Each Update clamps ArmLength and, when that differs from the last
 * value applied, moves the sections. Disabling puts every section back at its recorded coordinate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ExtensibleArm : MonoBehaviour
{
    public enum AxisType
    {
        X = 0, Y = 1, Z = 2
    };

    public enum Direction
    {
        Positive = 1, Negative = -1
    }


    [Serializable]
    public struct Section
    {
        [Tooltip("Drop here the transform that holds the piece that will be moved by this component")]
        public Transform transform;

        [Tooltip("The desired length of this section. Position can be adjusted using the offset param")]
        public float length;

        [Tooltip("The offset of the transform center position")]
        public float offset;

        [HideInInspector]
        public float origin;
        [HideInInspector]
        public float localOrigin;

        /// <summary>
        /// The tip is the section's far end along the axis: its bottom plus its length.
        /// </summary>
        public float getTip()
        {
            return getBottom() + length;
        }

        public float getBottom()
        {
            // offset is a fraction of length, e.g. origin 1, offset -0.5 and length 2 give bottom
            // 0 and tip 2.
            return origin + offset * length;
        }
    };

    public AxisType Axis;

    public Direction direction;
    [Tooltip("Whether to extend the arm piece by piece or all at the same time evenly ")]
    public bool extendEvenly;
    [Tooltip("Add every piece. The first piece is the one that pulls the rest")]
    public List<Section> armSections;
    [Tooltip("The movement range of each section will be displayed when this component is selected")]
    public Color guiColor = Color.red;

    private bool wasEnabled = false;

    public float ArmLength;

    private float _currentArmLength;

    private Vector3 directionVector;
    private float _maxLength;
    private float _minLength;
    private float _maxMovementAllowed;
    public float MinLength { get { return _minLength; } }

    void Awake()
    {
        UpdateData();
    }

    void Update()
    {
        if (_currentArmLength != GetClampedLength())
        {
            UpdateArmLength();
        }
    }

    private void OnEnable()
    {
        if (enabled)
        {
            UpdateData();
        }
    }

    private void OnDisable()
    {
        RestoreOriginalPositions();
    }

    private void UpdateData()
    {
        directionVector = GetDirectionVectorFromProperties();
        UpdateOrigins();
        UpdateLengthLimits();
        // Any serialized ArmLength is replaced by the shortest reach whenever the data is rebuilt.
        ArmLength = _minLength;
    }

    private void UpdateOrigins()
    {
        for (int index = 0; index < armSections.Count; index++)
        {
            var section = armSections[index];
            section.origin = section.transform.localPosition[(int)Axis];
            // Sections are structs, so the changed copy must be written back into the list, or the
            // update is lost.
            armSections[index] = section;
        }

        for (int index = 1; index < armSections.Count; index++)
        {
            var section = armSections[index];
            // This is the gap from the previous section's tip to this section's bottom, negative
            // when they overlap; section 0 keeps whatever localOrigin it already had.
            section.localOrigin = section.getBottom() - armSections[index - 1].getTip();
            armSections[index] = section;
        }
    }

    private void RestoreOriginalPositions()
    {
        for (int index = 0; index < armSections.Count; index++)
        {
            var section = armSections[index];
            var vec = section.transform.localPosition;
            vec[(int)Axis] = section.origin;
            section.transform.localPosition = vec;
            armSections[index] = section;
        }
    }

    private float GetClampedLength()
    {
        return Mathf.Clamp(ArmLength, _minLength, _maxLength);
    }

    private void UpdateLengthLimits()
    {
        if (armSections.Count == 0) { return; }

        var firstSection = armSections[0];
        var lastSection = armSections[armSections.Count - 1];
        // The shortest reach is how far the first tip passes the last bottom, never below zero;
        // the longest is the sum of all lengths.
        _minLength = Mathf.Max(0f, firstSection.getTip() - lastSection.getBottom());

        _maxLength = 0f;
        foreach (var section in armSections)
        {
            _maxLength += section.length;
        }
    }

    private void UpdateArmLength()
    {
        if (!enabled) { return; }

        if (armSections.Count < 2) { return; }

        _currentArmLength = GetClampedLength();

        _maxMovementAllowed = _maxLength - _minLength;

        if (extendEvenly)
        {
            for (int i = 0; i < armSections.Count - 1; i++)
            {
                // Section i moves by extension * i / (n - 1); with 3 sections and an extension of
                // 2, section 0 stays put and section 1 moves 1. The last section is never moved in
                // either mode.
                MoveSection(i, (_currentArmLength - _minLength) * i * (1.0f / (armSections.Count - 1)));
            }

        }
        else
        {
            float moveDistance = _currentArmLength - _minLength;
            for (int countChild = 0; countChild < armSections.Count - 1; countChild++)
            {
                // The distance carries from section to section with each gap added and floored at
                // zero, e.g. an extension of 2 and a gap of -0.5 on section 1 move section 0 by 2
                // and section 1 by 1.5.
                moveDistance = Mathf.Max(0f, moveDistance + armSections[countChild].localOrigin);
                MoveSection(countChild, moveDistance);
            }
        }
    }

    private void MoveSection(int i, float distance)
    {
        var section = armSections[i];
        var vec = section.transform.localPosition;
        // The distance is measured from the recorded origin, not the current position, so repeated
        // calls do not pile up.
        vec[(int)Axis] = section.origin + distance;
        section.transform.localPosition = vec;
    }

    private Vector3 GetDirectionVectorFromProperties()
    {
        var directionVector = Vector3.zero;
        directionVector[(int)Axis] = (float)direction;

        return directionVector;
    }
}
