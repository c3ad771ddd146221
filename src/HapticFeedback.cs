using UnityEngine;

public class HapticFeedback
{
    public static void Generate(UIFeedbackType type)
    {
#if UNITY_IOS
        UIFeedbackManager.Generate(type);
#endif
    }
}
