/*
 * Merges the meshes of the given sprites into one mesh, sizes the particle emission rate from the
 * merged bounds and restarts the effect. Show activates the object and schedules Hide through the
 * Timer after ps.duration, and Hide cancels that pending call before deactivating. OnDestroy
 * removes any pending Hide so the Timer does not call into a destroyed object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClothSelectAnimationController : MonoBehaviour
{
    public ParticleSystem ps;
    public Mesh mesh;

    private const int MIN_PARTICLE_COUNT = 2;
    private const float RATE_COEFFICIENT = 0.3f;

    private void OnDestroy()
    {
        Singleton<Timer>.instance.Remove(Hide);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Singleton<Timer>.instance.AddDelayCall(Hide, ps.duration);
    }

    public void Hide()
    {
        // Removing first means a direct Hide call leaves no delayed Hide behind, and the Hide then
        // Show pair in UpdateMesh starts a fresh timer.
        Singleton<Timer>.instance.Remove(Hide);
        gameObject.SetActive(false);
    }

    public void UpdateMesh(tk2dSprite[] sprites)
    {
        mesh.Clear();
        List<Vector3> newVertices = new List<Vector3>();
        List<int> newTriangles = new List<int>();
        int vCount = 0;
        for (int i = 0; i < sprites.Length; ++i)
        {
            // Null entries in the array are skipped and add no vertices.
            if (sprites[i] != null)
            {
                Mesh spriteMesh = sprites[i].GetMesh();
                Vector3 scale = sprites[i].transform.localScale;
                Vector3 position = sprites[i].transform.localPosition;
                for (int j = 0; j < spriteMesh.vertices.Length; ++j)
                {
                    // Applies only the sprite's local scale and local position, not its rotation.
                    newVertices.Add(Vector3.Scale(spriteMesh.vertices[j], scale) + position);
                }

                for (int j = 0; j < spriteMesh.triangles.Length; ++j)
                {
                    // Indices are shifted by the vertex count so far; if the first sprite has 4
                    // vertices, the second sprite's index 0 becomes 4.
                    newTriangles.Add(spriteMesh.triangles[j] + vCount);
                }

                vCount = newVertices.Count;
            }
        }

        mesh.vertices = newVertices.ToArray();
        mesh.triangles = newTriangles.ToArray();
        mesh.RecalculateBounds();

        // Area of the bounds in x and y. An area of 100 gives 0.3 × 10 = 3; an area of 16 gives
        // 1.2, which the Max raises to 2.
        float area = mesh.bounds.size.x * mesh.bounds.size.y;
        var emission = ps.emission;
        emission.rate = new ParticleSystem.MinMaxCurve(Mathf.Max(RATE_COEFFICIENT * Mathf.Sqrt(area), MIN_PARTICLE_COUNT));
        Hide();
        Show();
    }
}
