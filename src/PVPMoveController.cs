using UnityEngine;

/// <summary>
/// Walks a battle unit toward a point along x and y at moveSpeed units a second, scaled by the
/// percentage its actor sets each game frame (buffs, stuns). Answers the "moveToPostion",
/// "setMoveSpeed" and "moveStop" messages units send themselves. MoveTowards lands exactly on
/// the target, so callers may compare positions for equality. Nothing moves while the game is paused.
/// </summary>
public class PVPMoveController : MonoBehaviour
{
	public float moveSpeed = 1f;
	private float speedPercentage = 1f;
	private bool isMoving;
	private Vector3 target;

	public void moveToPostion(Vector3 position)
	{
		target = new Vector3(position.x, position.y, transform.position.z);
		isMoving = true;
	}

	public void setMoveSpeed(float speed)
	{
		moveSpeed = speed;
	}

	public void setMoveSpeedPercentage(float percentage)
	{
		speedPercentage = Mathf.Max(percentage, 0f);
	}

	public void moveStop()
	{
		isMoving = false;
	}

	void Update()
	{
		PVPGameManager manager = PVPGameManager.getRuntime();
		if (!isMoving || (manager != null && manager.pause)) {
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, target, moveSpeed * speedPercentage * Time.deltaTime);
		if (transform.position == target) {
			isMoving = false;
		}
	}
}
