/*
 * Keeps a particle system's mesh facing the current camera by rewriting its vertices each time it
 * is about to render.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{

	// Variables
	Mesh mesh;
	Vector3[] vertices;
	Vector3[] rvertices;

    // Use this for initialization
    void Awake ()
    {
		// Cloning gives this renderer its own mesh, so vertex edits don't alter the original
		// asset.
		mesh = (Mesh)Instantiate(GetComponent<ParticleSystemRenderer>().mesh);
		GetComponent<ParticleSystemRenderer>().mesh = mesh;

        vertices = new Vector3[mesh.vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = mesh.vertices[i];
        }
        rvertices = new Vector3[vertices.Length];
	}

    void OnWillRenderObject()
    {
        if (mesh == null || Camera.current == null)
            return;

        Quaternion camRotation = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
        // Applying the inverse of the object's rotation cancels it, so the vertices end up aligned
        // to the camera.
        Quaternion planeRotation = Quaternion.Inverse(transform.rotation);

        for (int i = 0; i < rvertices.Length; i++)
        {
            rvertices[i] = camRotation * vertices[i];
            rvertices[i] = planeRotation * rvertices[i];
        }
        mesh.vertices = rvertices;
    }
}
