/*
 * Declares an empty render-texture node and a subclass whose visit only calls the base.
 */
using drarinia.CocosSharp;

public class CCRenderTexture : CCNode
{
}

public class DLRenderTexture : CCRenderTexture
{
        public override void visit()
        {
            base.visit();
        }
}
