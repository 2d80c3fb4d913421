/*
 * Shows a slideshow on this object's renderer. At Start it loads every file under path whose name
 * ends in jpg or png, subfolders included, unless images are already set or path is empty; each
 * frame it then picks an image from the real time since startup.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class FolderSlideshow : MonoBehaviour {
    public List<Texture> images = new List<Texture>();
    public float switchTime = 1f;
    public string path;

    Renderer render;

    void Start(){
        if(path != "" && images.Count == 0){
            images = LoadImagesFromPath(path);
        }
        render = GetComponent<Renderer>();
    }

    void Update(){
        if(images.Count == 0)
            return;
        // The image index cycles with wall-clock time; for example, switchTime 1 with 3 images at
        // 7.5 s gives 7 % 3 = 1.
        int targetImage = (int)(Time.realtimeSinceStartup / switchTime) % images.Count;

        render.material.mainTexture = images[targetImage];
    }

    List<Texture> LoadImagesFromPath(string path){
        List<Texture> textures = new List<Texture>();

        foreach (var file in Directory.EnumerateFiles(path, "*.*", SearchOption.AllDirectories)) {
            if(file.EndsWith("jpg") || file.EndsWith("png")){
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(file));
                textures.Add(texture);
            }
        };

        return textures;
    }
}
