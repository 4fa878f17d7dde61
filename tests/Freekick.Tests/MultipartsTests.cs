using System;
using UnityEngine;
using Xunit;

// Multiparts builds an athlete's costume: item meshes merged into one skinned mesh on the athlete's
// bones, their textures (tinted through skin masks) packed into one atlas, and linked models hung
// on a named bone.
[Collection("Engine")]
public class MultipartsTests
{
    static Texture2D Tex(string path, int w, int h, Color c)
    {
        Texture2D t = new Texture2D(w, h, TextureFormat.RGBA32, false);
        for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) t.SetPixel(x, y, c);
        Resources.Register(path, t);
        return t;
    }

    // a part prefab: one skinned mesh of n vertices bound to one bone of the given name
    static void Part(string path, string boneName, int n)
    {
        GameObject go = new GameObject(path);
        GameObject bone = new GameObject(boneName);
        bone.transform.parent = go.transform;
        Mesh m = new Mesh();
        Vector3[] v = new Vector3[n];
        Vector2[] uv = new Vector2[n];
        for (int i = 0; i < n; i++) { v[i] = new Vector3(i, 0f, 0f); uv[i] = new Vector2(i % 2, (i / 2) % 2); }
        m.vertices = v; m.uv = uv; m.triangles = new[] { 0, 1, 2 };
        SkinnedMeshRenderer smr = go.AddComponent<SkinnedMeshRenderer>();
        smr.sharedMesh = m;
        smr.bones = new[] { bone.transform };
        Resources.Register(path, go);
    }

    [Fact]
    public void RefreshMergesPartsIntoOneTintedAtlasAndLinksModels()
    {
        EngineLoop.Reset();
        Multiparts mp = null;
        Transform head = null;
        EngineLoop.Build(() =>
        {
            Tex("Tex/body", 8, 8, Color.white);
            Tex("Tex/bodyMask", 8, 8, new Color(0f, 0f, 0f, 1f));
            Tex("Tex/hair", 4, 4, new Color(0.5f, 0.5f, 0.5f, 1f));
            Part("Model/body", "Bip01 Spine", 4);
            Part("Model/hair", "Bip01 Head", 3);
            GameObject hat = new GameObject("Model/hat");
            new GameObject("hatMesh").transform.parent = hat.transform;
            hat.transform.GetChild(0).gameObject.AddComponent<MeshRenderer>();
            Resources.Register("Model/hat", hat);

            GameObject athlete = new GameObject("Athlete");
            Transform spine = new GameObject("Bip01 Spine").transform;
            spine.parent = athlete.transform;
            head = new GameObject("Bip01 Head").transform;
            head.parent = spine;
            mp = athlete.AddComponent<Multiparts>();
            mp.defaultMaterial = new Material(Shader.Find("Diffuse"));
        });
        MultipartsElement[] costume =
        {
            new SkinColorElement { skinColor = new Color(0.8f, 0.6f, 0.4f, 1f) },
            new MergeModelElement { modelFilename = "Model/body", textureFilename = "Tex/body", skinMaskFilename = "Tex/bodyMask", variationMaskFilename = "" },
            new MergeModelElement { modelFilename = "Model/hair", textureFilename = "Tex/hair", skinMaskFilename = "", variationMaskFilename = "" },
            new LinkModelElement { modelFilename = "Model/hat", textureFilename = "Tex/hair", skinMaskFilename = "", variationMaskFilename = "", parentNodeName = "Bip01 Head" },
        };
        mp.Refresh(null, costume);
        EngineLoop.Step(0.03f);

        SkinnedMeshRenderer smr = mp.GetComponent<SkinnedMeshRenderer>();
        Mesh mesh = smr.sharedMesh;
        Assert.Equal(7, mesh.vertexCount);
        Assert.Equal(new[] { 0, 1, 2, 4, 5, 6 }, mesh.triangles);
        Assert.Equal(new[] { "Bip01 Spine", "Bip01 Head" }, Array.ConvertAll(smr.bones, b => b.name));
        Assert.All(smr.bones, b => Assert.Equal("Athlete", b.root.name));

        // atlas: body (8x8) and hair (4x4); each part's uvs moved into its own area
        Texture2D atlas = (Texture2D)smr.sharedMaterial.mainTexture;
        Vector2[] uv = mesh.uv;
        Rect body = new Rect(uv[0].x, uv[0].y, uv[3].x - uv[0].x, uv[3].y - uv[0].y);
        Rect hair = new Rect(uv[4].x, uv[4].y, uv[5].x - uv[4].x, uv[6].y - uv[4].y);
        Assert.Equal(8f / atlas.width, body.width, 4);
        Assert.Equal(4f / atlas.width, hair.width, 4);
        Color skin = atlas.GetPixel((int)(body.x * atlas.width) + 3, (int)(body.y * atlas.height) + 3);
        Assert.Equal(0.8f, skin.r, 2); Assert.Equal(0.6f, skin.g, 2); Assert.Equal(0.4f, skin.b, 2);
        Assert.Equal(0.5f, atlas.GetPixel((int)(hair.x * atlas.width) + 1, (int)(hair.y * atlas.height) + 1).r, 2);

        // the hat hangs on the head bone with the hair texture on a material of its own
        Assert.Equal(1, head.childCount);
        Transform hatTM = head.GetChild(0);
        Assert.Equal(Vector3.zero, hatTM.localPosition);
        Material hatMaterial = hatTM.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        Assert.Equal(0.5f, ((Texture2D)hatMaterial.mainTexture).GetPixel(0, 0).g, 2);
        Assert.True(hatMaterial != mp.defaultMaterial && hatMaterial.mainTexture != mp.defaultMaterial.mainTexture);

        // building again replaces the last costume
        mp.Refresh(null, costume);
        EngineLoop.Step(0.03f);
        Assert.Equal(1, head.childCount);
        Assert.Equal(7, mp.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertexCount);
        EngineLoop.Reset();
    }
}
