/// <summary>
/// Passes through targets: every step it hits each live target near its current position without
/// being destroyed, and it never stops at the aim point because IsTargetPassBy always returns
/// false.
/// </summary>
public class PiercingBullet : NonTargetingBullet {

	#region Methods
	public override void InitBullet() {
		base.InitBullet();
        StartCoroutine(RemoveDistance(30f));
		if (explosionAmount > 0) {
			// An explosion radius widens the hit distance by half a unit, so explosionAmount 2
			// gives 2.5.
			boundDistance = explosionAmount + 0.5f;
		}
	} // end of InitBullet()

	public override bool CheckDistAndTrigger() {
		if (hitTargetList == null) return false;
	
		for (int i = 0; i < hitTargetList.Count; ++i) {
			CharObj charObj = hitTargetList[i];
			if (charObj == null) continue;
            if (charObj.IsDead()) continue;

			float distance = DistanceCurrentToTarget(charObj.transform.position);
			if (boundDistance > 0.0f) {
				bool isExplosion = distance <= boundDistance;
				if (isExplosion == true) {
					OnTrigger(charObj);
					ShowGroundVFX();
				}
			}
            else if (RangeUtility.GetRectContains(boundWidth, boundHeight, this, charObj) && distance < 1f)
            {
                OnTrigger(charObj);
                ShowGroundVFX();
            }
		}
		return true;
	} // end of CheckDistAndTrigger()

    protected override bool IsTargetPassBy()
    {
        return false;
    }
	#endregion // Methods

} // end of class PiercingBullet
