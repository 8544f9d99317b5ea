/*
 * Shows the upgrade-point total from the ScaleUpgradeManager singleton and animates changes to it.
 * Start reads the value and subscribes to OnPointsChanged, and OnDestroy unsubscribes. Each change
 * tweens the shown number toward the new total and punches the text's scale.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class AnimatedPointsUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _pointsText;
    [SerializeField] private float _animationDuration = 0.5f; 

    /// <summary>
    /// -1 means nothing has been read yet; Start replaces it when the manager exists.
    /// </summary>
    private int _currentDisplayedPoints = -1;
    
    private void Start()
    {
        if (ScaleUpgradeManager.Instance != null)
        {
            _currentDisplayedPoints = ScaleUpgradeManager.Instance.UpgradePoints;
            _pointsText.text = _currentDisplayedPoints.ToString();
            
            ScaleUpgradeManager.Instance.OnPointsChanged += UpdatePointsDisplay;
        }
    }

    private void OnDestroy()
    {
        if (ScaleUpgradeManager.Instance != null)
        {
            ScaleUpgradeManager.Instance.OnPointsChanged -= UpdatePointsDisplay;
        }
    }
    
    private void UpdatePointsDisplay()
    {
        if (ScaleUpgradeManager.Instance == null) return;

        int targetPoints = ScaleUpgradeManager.Instance.UpgradePoints;

        if (_currentDisplayedPoints == targetPoints) return;

        // Killing tweens tagged with this component stops an older count-up from fighting the new
        // target.
        DOTween.Kill(this);
        DOTween.To(() => _currentDisplayedPoints, x =>
        {
            _currentDisplayedPoints = x;
            _pointsText.text = _currentDisplayedPoints.ToString();
        }, targetPoints, _animationDuration)
        .SetEase(Ease.OutQuad)
        .SetId(this);

        // Completing the previous punch first lets each new punch start from the finished scale.
        _pointsText.transform.DOKill(true);
        _pointsText.transform.DOPunchScale(Vector3.one * 0.3f, _animationDuration, 5, 0.5f);
    }
}
