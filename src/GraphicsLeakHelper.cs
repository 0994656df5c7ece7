/*
 * Subclasses Graphic to reach its static s_Mesh, destroying that mesh and nulling the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsLeakHelper : Graphic {
    public static void ClearLeakyMesh() {
        if (s_Mesh != null) {
            Object.Destroy(s_Mesh);
            s_Mesh = null;
        }
    }
}
