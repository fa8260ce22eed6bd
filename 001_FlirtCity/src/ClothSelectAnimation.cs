/*
 * Builds a Catmull-Rom spline from the iTweenPath on the same object, scatters randomly tinted,
 * offset, scaled and rotated tk2d sprites along it, then each frame moves a progress point along
 * the spline and sets each sprite's alpha from its distance to that point, so a highlight sweeps
 * across them. Play restarts the sweep and activates the object; reaching the end without loop
 * deactivates it again. Setting rebuild at runtime rebuilds the path and the sprites on the next
 * Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(iTweenPath))]
public class ClothSelectAnimation : MonoBehaviour
{
    /// <summary>
    /// Step in spline parameter between sprites; with 0.01 the generation loop runs interp from 0
    /// up to 1.05, about 106 sprites, and steps past 1 are clamped onto the path's end.
    /// </summary>
    public float density = 0.01f;
    public GameObject spritePrefab;
    /// <summary>
    /// Each colour channel is Random.value times this factor, so values above 1 allow channels
    /// brighter than 1.
    /// </summary>
    public float brightnes = 10f;
    public Vector2 positionOffsetRange;
    public Vector2 scaleOffsetRange;
    public Vector2 rotationOffsetRange;
    public float speed = 1f;
    /// <summary>
    /// Alpha is 1 minus distance over this range, clamped: with range 2, a sprite 0.5 away gets
    /// 0.75 and one 2 or more away gets 0.
    /// </summary>
    public float highligtRange;

    public bool loop = false;
    public bool playOnStart = false;
    public bool rebuild = false;

    iTween.CRSpline pathCR = null;
    /// <summary>
    /// Spline parameter of the moving highlight; it grows by speed per second, so speed 1 crosses
    /// the path in one second.
    /// </summary>
    float progress = 0f;

    List<tk2dSprite> sprites2Pool = new List<tk2dSprite>();

    void Start()
    {
        RebuildPath();
        GenerateSprites();
        // Path and sprites are still built first, so a later Play only has to reactivate the
        // object.
        if (!playOnStart)
            EndAnimation();
    }
    
    iTween.CRSpline GeneratePath(Vector3[] path)
    {
        if (path.Length == 1)
        {
            Debug.LogException(new Exception("iTween Error: Attempting a path movement with MoveTo requires an array of more than 1 entry!"));
        }

        // The path is copied so the padding below leaves the iTweenPath's own array untouched.
        Vector3[] vector3s = new Vector3[path.Length];
        Array.Copy(path, vector3s, path.Length);

        float percentage = 1;

        // One extra control point is added at each end and the original points shift up one slot,
        // so the spline passes through every original point.
        Vector3[] suppliedPath = new Vector3[vector3s.Length + (int)percentage + 1];
        Array.Copy(vector3s, 0, suppliedPath, (int)percentage, vector3s.Length);

        // End points are mirrored: for (0,0),(1,0),(2,0) the padded array becomes
        // (-1,0),(0,0),(1,0),(2,0),(3,0).
        suppliedPath[0] = suppliedPath[1] + (suppliedPath[1] - suppliedPath[2]);
        suppliedPath[suppliedPath.Length - 1] = suppliedPath[suppliedPath.Length - 2] + (suppliedPath[suppliedPath.Length - 2] - suppliedPath[suppliedPath.Length - 3]);

        //in values[1] and values[values.length - 2] (beginning and end control points)            
        if (suppliedPath[1] == suppliedPath[suppliedPath.Length - 2])
        {
            Vector3[] extendedPath = new Vector3[suppliedPath.Length];
            Array.Copy(suppliedPath, extendedPath, suppliedPath.Length);
            extendedPath[0] = extendedPath[extendedPath.Length - 3];
            extendedPath[extendedPath.Length - 1] = extendedPath[2];
            suppliedPath = new Vector3[extendedPath.Length];
            Array.Copy(extendedPath, suppliedPath, extendedPath.Length);
        }
        for (int o = 0; o < suppliedPath.Length; o++)
        {
            Debug.Log(suppliedPath[o]);
        }
        return (new iTween.CRSpline(suppliedPath));
    }
    
    void Update()
    {
        if (rebuild)
        {
            rebuild = false;
            RebuildPath();
            GenerateSprites();
        }

        progress += Time.deltaTime * speed;
        // With loop on, progress restarts at 0; otherwise the object is deactivated, which stops
        // further Updates until Play.
        if (progress > 1)
        {
            if (loop)
                progress = 0;
            else EndAnimation();
        }
        // Progress may have passed 1 this frame, so it is clamped before sampling the spline.
        var pos = pathCR.Interp(Mathf.Clamp(progress, 0f, 1f));
        foreach (var sprite in sprites2Pool)
        {
			// The stored value is the sprite's unoffset point on the path, so the random position
			// offset does not change its fade.
			var spriteDistance = Vector3.Distance(spriteDistances[sprite],pos);
            sprite.color = new Color( sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Clamp(1-spriteDistance/highligtRange,0f,1f));
        }
    }

    void RebuildPath()
    {        
        iTweenPath iTweenPathScript = gameObject.GetComponent<iTweenPath>();
        Vector3[] path = iTweenPath.GetPath(iTweenPathScript.pathName);
        pathCR = GeneratePath(path);
    }

	private Dictionary<tk2dSprite, Vector3> spriteDistances = new Dictionary<tk2dSprite, Vector3>();

    void GenerateSprites()
    {
        if (pathCR != null)
        {
            foreach (var sprite in sprites2Pool)
            	DestroyImmediate(sprite);


            // Both collections are cleared together so every sprite in the list has a stored path
            // point for Update.
            sprites2Pool.Clear();			
			spriteDistances.Clear();
            float interp = 0;
            while (interp <= 1.05f)
            {            
                var go = Instantiate(spritePrefab);
                go.transform.parent = this.transform;
                go.layer = this.gameObject.layer;
                go.name = "animParticle";

                var pos = pathCR.Interp(Mathf.Clamp(interp, 0f, 1f));
				var sprite = go.GetComponent<tk2dSprite>();
				
				spriteDistances.Add(sprite,pos);
                sprites2Pool.Add(sprite);				
				
                sprite.color = new Color(
                    UnityEngine.Random.value * brightnes,
                    UnityEngine.Random.value * brightnes,
                    UnityEngine.Random.value * brightnes,
                    1f);
                
              

                // x and y get independent random offsets from positionOffsetRange, while z stays
                // on the path.
                go.transform.localPosition = new Vector3(
                UnityEngine.Random.Range(positionOffsetRange.x, positionOffsetRange.y) + pos.x,
                UnityEngine.Random.Range(positionOffsetRange.x, positionOffsetRange.y) + pos.y,
                pos.z);
                // Scale is multiplied, not set, so the prefab's own scale is kept as the base.
                go.transform.localScale = go.transform.localScale * UnityEngine.Random.Range(scaleOffsetRange.x, scaleOffsetRange.y);
                go.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(rotationOffsetRange.x, rotationOffsetRange.y));
                interp += density;
            }
        }
    }

    public void Play()
    {
        // Progress resets before activation, so the sweep starts at the beginning of the path.
        progress = 0;
        this.gameObject.SetActive(true);
    }

    void EndAnimation()
    {
        this.gameObject.SetActive(false);
    }
}
