using UnityEngine;

/// <summary>
/// Plain class, not a component; RequestReview has an empty body, like the constructor.
/// </summary>
public class ReviewManager
{
    private bool _canReviewInApp;

    public ReviewManager()
    {
    }

    public void RequestReview()
    {
    }
}
