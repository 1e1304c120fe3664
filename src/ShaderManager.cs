/*
 * Checks a shader against the Diffuse shader found once when the class initializes.
 */
using UnityEngine;

public class ShaderManager
{
    public ShaderManager() { }

    static Shader diffuse = Shader.Find("Diffuse");
    public static bool IsDiffuse(Shader shader)
    {
        return shader==diffuse;
    }
}
