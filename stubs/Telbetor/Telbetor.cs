// Stand-in for the publisher's promo/GDPR library (Telbetor): GDPR and promo steps complete at
// once; the user is not in a GDPR country; the cross-promo square does nothing visible.
// TelbetorPromotionController and UITelbetorSquareManager sit in the global namespace, where
// their callers (GamePreloader, PausePanel) reach them without `using Telbetor`.
using UnityEngine;

namespace Telbetor
{
    public static class TelbetorPromo
    {
        public static bool IsInGDPRCountry()
        {
            return false;
        }

        public static void ShowGDPR()
        {
        }
    }
}

public class TelbetorPromotionController : MonoBehaviour
{
    public bool IsGdprInitiailized { get; private set; }
    public bool IsPromoDone { get; private set; }

    public void InitializeController(bool isNoAds, int gdprAnswer)
    {
        IsGdprInitiailized = true;
        IsPromoDone = true;
    }
}

public class UITelbetorSquareManager
{
    public static UITelbetorSquareManager Instance { get; } = new UITelbetorSquareManager();

    public void RemoveSquare()
    {
    }

    public void HandleCrossPromoSquare()
    {
    }
}
