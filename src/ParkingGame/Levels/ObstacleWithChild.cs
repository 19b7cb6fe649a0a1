/*
 * A level element that saves and restores the local position, rotation and scale of a fixed array
 * of child transforms under the "childrenTransforms" parameter, so the children keep their layout
 * across save and load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
    public class ObstacleWithChild : LevelElement
    {
        public Transform[] childTransforms;

        protected override void ElementParametersLoaded()
        {
            base.ElementParametersLoaded();
            // The key must be present in a loaded dictionary or the indexer throws; stored values
            // beyond childTransforms.Length are skipped.
            var transformValues = (TransformValue[])elementParameters["childrenTransforms"];

            for (var i = 0; i < transformValues.Length; i++)
            {
                if (childTransforms.Length > i)
                {
                    childTransforms[i].localPosition = transformValues[i].Position;
                    childTransforms[i].localRotation = Quaternion.Euler(transformValues[i].Rotation);
                    childTransforms[i].localScale = transformValues[i].Scale;
                }
            }
        }
        protected override void ElementParametersSaving()
        {
            base.ElementParametersSaving();
            if (elementParameters == null)
            {
                elementParameters = new Dictionary<object, object>();
            }

            TransformValue[] transformValues = new TransformValue[childTransforms.Length];
            
            for (var i = 0; i < transformValues.Length; i++)
            {
                transformValues[i] = new TransformValue(childTransforms[i].localPosition, childTransforms[i].localRotation, childTransforms[i].localScale);
            }

            // Replaces any previous entry, so each save stores the whole current child layout.
            elementParameters["childrenTransforms"] = (transformValues);
        }
    }
}
