// Stand-in for Unity's UnityEngine.Texture2D: a texture of a given size; holds no pixels.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        // Not Unity's: a blank placeholder for a texture named in a scene or resource file.
        private Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
