/*
 * Base for per-game config components: Awake publishes itself as instance, and the four virtual
 * steps do nothing unless overridden.
 */
using SimpleJSON;
using UnityEngine;

public class BaseGameConfig : MonoBehaviour
{
    public static BaseGameConfig instance;

    void Awake()
    {
        instance = this;
    }

    public virtual void SetUpConfig() { }
    public virtual void ReplaceAssetsConfig() { }
    public virtual void SaveConfig() { }
    public virtual void LoadConfig() { }
}
