/*
 * Abstract WScene base for line scenes, adding only a protected constructor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenvaNix
{
    public abstract class LineScene : WScene
    {
        protected LineScene() { }
    }
}
