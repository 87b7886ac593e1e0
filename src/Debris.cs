using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shatter effect left where a block dies (CommonObject.DebrisPrefab, Menu.DebrisPrefab). Go shows
/// Common.DebrisCount shards (copies of the prefab's child shard), textured by the block colour; they fly apart and fall, and the whole effect destroys itself
/// after Lifetime seconds.
/// </summary>
public class Debris : MonoBehaviour
{
    #region Constants
    private const float Lifetime = 1.5f;
    private const float Speed = 3f;
    private const float Gravity = 9.81f;
    private const float SpinSpeed = 360f;
    #endregion Constants

    #region Fields
    private readonly List<Shard> _shards = new List<Shard>();
    private float _time;
    private bool _going;
    #endregion Fields

    #region Nested Types
    private class Shard
    {
        public Transform Transform;
        public Vector3 Velocity;
        public Vector3 Scale;
        public Vector3 Spin;
    }
    #endregion Nested Types

    #region Public
    /// <summary>
    /// Starts the effect for a block with the given tag: BlueFigure, RedFigure and GreenFigure get
    /// their shatter texture; any other tag keeps the shard's texture in the standard debris colour.
    /// </summary>
    public void Go(string tag)
    {
        var templates = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.renderer != null)
            {
                templates.Add(child);
            }
        }

        var count = Common.DebrisCount;
        // Missing shards are copied from the first one; surplus ones are hidden.
        for (var i = templates.Count; i < count; i++)
        {
            templates.Add(CopyShard(templates[0]));
        }

        var texture = ShattersTexture(tag);
        _shards.Clear();
        for (var i = 0; i < templates.Count; i++)
        {
            var shard = templates[i];
            if (i >= count)
            {
                shard.gameObject.SetActiveRecursively(false);
                continue;
            }

            shard.gameObject.SetActiveRecursively(true);
            Paint(shard.renderer, texture);
            shard.localPosition = Vector3.zero;

            // Outward and mostly upward, then gravity pulls the shards down.
            var direction = Random.insideUnitSphere;
            _shards.Add(new Shard
            {
                Transform = shard,
                Velocity = new Vector3(direction.x, Mathf.Abs(direction.y) + 0.5f, direction.z) * Speed,
                Scale = shard.localScale,
                Spin = Random.insideUnitSphere * SpinSpeed
            });
        }

        _time = 0f;
        _going = true;
    }
    #endregion Public

    #region Non-Public
    private Transform CopyShard(Transform template)
    {
        var copy = (GameObject) Instantiate(template.gameObject);
        copy.transform.parent = transform;
        copy.transform.localScale = template.localScale;
        return copy.transform;
    }

    private static Texture2D ShattersTexture(string tag)
    {
        var common = CommonObject.Instance;
        if (common == null)
        {
            return null;
        }
        switch (tag)
        {
            case "BlueFigure":
                return common.BlueShattersTexture;
            case "RedFigure":
                return common.RedShattersTexture;
            case "GreenFigure":
                return common.GreenShattersTexture;
        }
        return null;
    }

    /// <summary>
    /// Each shard gets its own material, so debris of different colours never share one.
    /// </summary>
    private static void Paint(Renderer shardRenderer, Texture2D texture)
    {
        var source = shardRenderer.material;
        var material = source != null ? new Material(source) : new Material(Shader.Find("Diffuse"));
        if (texture != null)
        {
            material.mainTexture = texture;
            material.color = Color.white;
        }
        else
        {
            material.color = Constants.Game.StandardDebrisColor;
        }
        shardRenderer.material = material;
    }
    #endregion Non-Public

    #region MonoBehaviour Messages
    private void Update()
    {
        if (!_going)
        {
            return;
        }

        _time += Time.deltaTime;
        if (_time >= Lifetime)
        {
            _going = false;
            Destroy(gameObject);
            return;
        }

        // Shards shrink away over their flight.
        var scale = 1f - _time / Lifetime;
        var dt = Time.deltaTime;
        foreach (var shard in _shards)
        {
            if (shard.Transform == null)
            {
                continue;
            }
            shard.Transform.localPosition = shard.Velocity * _time + new Vector3(0f, -0.5f * Gravity * _time * _time, 0f);
            shard.Transform.localScale = shard.Scale * scale;
            shard.Transform.Rotate(shard.Spin.x * dt, shard.Spin.y * dt, shard.Spin.z * dt);
        }
    }
    #endregion MonoBehaviour Messages
}
