/*
 * Bends a TextMeshPro UI label along an AnimationCurve. It rebuilds the text mesh without letting
 * TMP draw it, then lifts and tilts each character's quad to follow the curve across the text's
 * width. The edited vertices go straight to the CanvasRenderer. Awake must run first, and nothing
 * changes until Msg_SetCurve is called.
 */
using UnityEngine;
using TMPro;

public class CurveUIText : MonoBehaviour
{
    public AnimationCurve curve;

    TextMeshProUGUI textObject;
    public float curveMultiplier = 1f;

    void Awake()
    {
        textObject = GetComponent<TextMeshProUGUI>();
    }

    public void Msg_SetCurve()
    {
        SetCurve();
    }

    void SetCurve()
    {
        // Near the right edge progress2 can pass 1, and clamping holds it at the end value instead
        // of letting the curve wrap.
        curve.preWrapMode = WrapMode.Clamp;
        curve.postWrapMode = WrapMode.Clamp;
        // DontRender stops TMP drawing its own mesh, so only the vertices pushed at the end
        // appear; ForceMeshUpdate refills textInfo with unbent geometry on every call.
        textObject.renderMode = TextRenderFlags.DontRender;
        textObject.ForceMeshUpdate();

        TMP_TextInfo textInfo = textObject.textInfo;
        int characterCount = textInfo.characterCount;

        UIVertex[] vertices = textInfo.meshInfo.uiVertices;

        float xMin = textObject.bounds.min.x;
        float xMax = textObject.bounds.max.x;

        for (int i = 0; i < characterCount; i++)
        {
            int vertIndex = textInfo.characterInfo[i].vertexIndex;
            // The pivot is the glyph's horizontal middle (the average of corners 0 and 2) on its
            // baseline, so each letter turns about its own foot.
            Vector3 center = new Vector2((vertices[vertIndex + 0].position.x + vertices[vertIndex + 2].position.x) / 2f, textInfo.characterInfo[i].baseLine);

            vertices[vertIndex + 0].position -= center;
            vertices[vertIndex + 1].position -= center;
            vertices[vertIndex + 2].position -= center;
            vertices[vertIndex + 3].position -= center;

            float normalized = (center.x - xMin) / (xMax - xMin); // 0 to 1 linear representation of text posistion

            float progress1 = normalized;
            float progress2 = normalized + 0.0001f; // never has a chance of being exactly right

            float curveHeight1 = curve.Evaluate(progress1) * curveMultiplier;
            float curveHeight2 = curve.Evaluate(progress2) * curveMultiplier;

            // compute angle
            Vector3 horizontal = new Vector3(1f, 0f, 0f);
            // Example: with bounds -100 to 100 and a center at 0, progress2 0.5001 maps back to x
            // 0.02, so the slope is (0.02, h2 - h1), the curve's local direction.
            Vector3 slope = new Vector3(progress2 * (xMax - xMin) + xMin, curveHeight2) - new Vector3(center.x, curveHeight1);

            float angle = Mathf.Acos(Vector3.Dot(horizontal, slope.normalized)) * Mathf.Rad2Deg;

            Vector3 cross = Vector3.Cross(horizontal, slope);

            // Acos only gives 0 to 180 degrees; the sign of the cross product's z shows a falling
            // curve, which becomes a clockwise turn (360 - angle).
            float fixedAngle = cross.z > 0 ? angle : 360 - angle;

            Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(0, curveHeight1, 0), Quaternion.Euler(0, 0, fixedAngle), Vector3.one);

            // apply matrix
            vertices[vertIndex + 0].position = matrix.MultiplyPoint3x4(vertices[vertIndex + 0].position);
            vertices[vertIndex + 1].position = matrix.MultiplyPoint3x4(vertices[vertIndex + 1].position);
            vertices[vertIndex + 2].position = matrix.MultiplyPoint3x4(vertices[vertIndex + 2].position);
            vertices[vertIndex + 3].position = matrix.MultiplyPoint3x4(vertices[vertIndex + 3].position);

            vertices[vertIndex + 0].position += center;
            vertices[vertIndex + 1].position += center;
            vertices[vertIndex + 2].position += center;
            vertices[vertIndex + 3].position += center;
        }

        textObject.GetComponent<CanvasRenderer>().SetVertices(vertices, vertices.Length);
    }
}
