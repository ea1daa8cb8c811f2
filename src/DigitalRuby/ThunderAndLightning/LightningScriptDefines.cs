using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    /// <summary>
    /// Define what camera mode to use for lightning creation
    /// </summary>
    public enum CameraMode
    {
        /// <summary>
        /// Automatically choose the appropriate camera mode
        /// </summary>
        Auto,

        /// <summary>
        /// Lightning will be created for a perspective camera
        /// </summary>
        Perspective,

        /// <summary>
        /// Lightning will be created on the XY plane with z = 0
        /// </summary>
        OrthographicXY,

        /// <summary>
        /// Lightning will be created on the XZ plane with y = 0
        /// </summary>
        OrthographicXZ,

        /// <summary>
        /// Unknown - do not use this mode
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Interface for a collision handler
    /// </summary>
    public interface ICollisionHandler
    {
        /// <summary>
        /// Handle a collision
        /// </summary>
        /// <param name="obj">Object</param>
        /// <param name="collision">Collisions</param>
        /// <param name="collisionCount">Number of collisions</param>
        void HandleCollision(GameObject obj, System.Collections.Generic.List<ParticleCollisionEvent> collision, int collisionCount);
    }

    /// <summary>
    /// Control how LightningBolt.MinimumDistance and LightningBolt.MaximumDistance are used
    /// </summary>
    public enum LightningBoltQualitySetting
    {
        /// <summary>
        /// Use the values as set in the script inspector.
        /// </summary>
        UseScript,

        /// <summary>
        /// Restrict script inspector values for LightningBolt.MinimumDistance and LightningBolt.MaximumDistance
        /// so that they are in the ranged specified for the quality setting.
        /// </summary>
        LimitToQualitySetting
    }
}
