/*
 * Copies standard and extended ground materials. The standard copy can remap its renderer, emitter
 * and rumble components to same-named components under a given parent, while the extended copy
 * gets new weather entries of its own.
 */
using System.Collections.Generic;
using VehiclePhysics;
using UnityEngine;

namespace VehicleDynamics
{
    public static class GroundUtils
    {
        #region GroundMaterial

        /// <summary>
        /// Without a parent the component references are shared; with one, each is swapped for a
        /// same-named component under it, or null when none is found.
        /// </summary>
        public static GroundMaterial Copy(GroundMaterial original, Transform parent= null)
        {
            GroundMaterial copy;
            
            copy = new GroundMaterial();
            
            copy.grip = original.grip;
            copy.drag = original.drag;
            copy.marksRenderer =  GetEquivalentComponent(original.marksRenderer, parent);
            copy.particleEmitter =  GetEquivalentComponent(original.particleEmitter, parent);
            copy.rumbleEffect =  GetEquivalentComponent(original.rumbleEffect, parent);
            copy.physicMaterial = original.physicMaterial;
            copy.surfaceType = original.surfaceType;

            return copy;
        }

        /// <summary>
        /// Writes every field into an existing material and shares the component references as they
        /// are.
        /// </summary>
        public static void CopyTo(GroundMaterial origin, GroundMaterial destination)
        {
            destination.grip = origin.grip;
            destination.drag = origin.drag;
            destination.marksRenderer = origin.marksRenderer;
            destination.particleEmitter = origin.particleEmitter;
            destination.rumbleEffect = origin.rumbleEffect;
            destination.physicMaterial = origin.physicMaterial;
            destination.surfaceType = origin.surfaceType;
        }

        /// <summary>
        /// Searches inactive children too, and the first component with a matching name wins.
        /// </summary>
        private static T GetEquivalentComponent<T>(T component, Transform parent) where T : Component
        {
            if (component == null)
            {
                return null;
            }

            if (parent == null)
            {
                return component;
            }

            T[] arrayOfT = parent.GetComponentsInChildren<T>(true);

            foreach (T arrayTComponent in arrayOfT)
            {
                if (arrayTComponent.name == component.name)
                {
                    return arrayTComponent;
                }
            }

            return null;
        }
        #endregion

        #region ExtendedGroundMaterial
        
        public static ExtendedGroundMaterial Copy(ExtendedGroundMaterial original)
        {
            ExtendedGroundMaterial copy = new ExtendedGroundMaterial();
            CopyTo(original, copy);

            return copy;
        }

        /// <summary>
        /// Only name, physicMaterial, rough and weathers are written; other fields keep the
        /// destination's values.
        /// </summary>
        public static void CopyTo(ExtendedGroundMaterial origin, ExtendedGroundMaterial destination)
        {
            destination.name = origin.name;
            destination.physicMaterial = origin.physicMaterial;
            destination.rough = origin.rough;

            // A new list of new entries, so editing the copy's weather data leaves the original
            // untouched.
            destination.weathers = new List<WeatherGroundMaterialData>();
            foreach (var originalWeatherGroundMaterialData in origin.weathers)
            {
                WeatherGroundMaterialData copy = new WeatherGroundMaterialData();
                
                copy.drag = originalWeatherGroundMaterialData.drag;
                copy.grip = originalWeatherGroundMaterialData.grip;
                copy.weather = originalWeatherGroundMaterialData.weather;

                destination.weathers.Add(copy);
            }
        }
        
        #endregion
    }
}
