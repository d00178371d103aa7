/*
 * Draws a frame-time overlay after the camera renders. Each frame's delta time goes into a ring
 * buffer, and the buffer is drawn newest first as stacked bars whose height and width both scale
 * with frame time. Red markers at 1/60, 2/60 and 4/60 seconds and horizontal guide lines are drawn
 * in the same quad batch.
 */
using UnityEngine;

public class FPSGraph : MonoBehaviour {
    public int buffersize = 90;
    private float[] buffer;	
    int current;
    public Material mat;
    private float size =0.2f;
    public float scaleP = 10f;

    void Start() {
        buffer = new float[buffersize];
    }

    void OnPostRender() {
        if(!mat) {
            Debug.LogError("Please Assign a material on the inspector");
            return;
        }
        buffer[current] = Time.deltaTime;
        GL.PushMatrix();
        mat.SetPass(0);
        GL.LoadOrtho();
        GL.Begin(GL.QUADS);
        GL.Color(new Color(0.5f,0.5f,0.5f,0.5f));
        float wh = 0;
        for (int i=0;i<buffersize;i++) {
            // Walks back from the newest sample. With buffersize 90 and current 5, i=0 gives slot
            // 5 and i=6 wraps to slot 89.
            int off = (current+buffersize-i)%buffersize;
            // Each bar is frame time times size tall and starts where the previous one ended, so
            // bars stack down from y=1. Its width is frame time times scaleP.
            GL.Vertex3(0,1-(wh+buffer[off])*size,0);
            GL.Vertex3(0, 1-wh*size,0);
            GL.Vertex3(buffer[off]*scaleP,1-wh*size,0);
            GL.Vertex3(buffer[off]*scaleP,1-(wh+buffer[off])*size,0);
            wh +=buffer[off];
        }
        GL.Color(new Color(1f,0f,0f,0.5f));
        // Marker for a 1/60 s frame. With scaleP 10 it sits at x≈0.167, so bars reaching past it
        // took longer than that.
        GL.Vertex3((1f/60f-0.0001f)*scaleP,-1f,0);
        GL.Vertex3((1f/60f-0.0001f)*scaleP,1,0);
        GL.Vertex3((1f/60f+0.0001f)*scaleP,1,0);
        GL.Vertex3((1f/60f+0.0001f)*scaleP,-1,0);
        GL.Color(new Color(1f,0f,0f,0.5f));
        GL.Vertex3((2f/60f-0.0001f)*scaleP,-1f,0);
        GL.Vertex3((2f/60f-0.0001f)*scaleP,1,0);
        GL.Vertex3((2f/60f+0.0001f)*scaleP,1,0);
        GL.Vertex3((2f/60f+0.0001f)*scaleP,-1,0);
        GL.Color(new Color(1f,0f,0f,0.5f));
        GL.Vertex3((4f/60f-0.0001f)*scaleP,-1f,0);
        GL.Vertex3((4f/60f-0.0001f)*scaleP,1,0);
        GL.Vertex3((4f/60f+0.0001f)*scaleP,1,0);
        GL.Vertex3((4f/60f+0.0001f)*scaleP,-1,0);
        // Lines
        for (float lines=1; lines >-1; lines -=size) {
            GL.Vertex3(0,1-lines-1f/1000f,0);
            GL.Vertex3(0,1-lines+1f/1000f,0);
            GL.Vertex3(1,1-lines+1f/1000f,0);
            GL.Vertex3(1,1-lines-1f/1000f,0);
        }
        GL.End();
        GL.PopMatrix();
        // Advancing after drawing makes the next frame overwrite the oldest sample.
        current = (current + 1) % buffersize;

    }
}
