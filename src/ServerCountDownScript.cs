using UnityEngine;

/// <summary>
/// Counts down to a server update. Nothing changes until SetTimeLeft sets a positive time.
/// </summary>
public class ServerCountDownScript : MonoBehaviour
{
		private float mTimeLeft;
		TextMesh mTimeText;
		// Use this for initialization
		void Start ()
		{
				mTimeText = GetComponent<TextMesh> ();
		}
	
		// Update is called once per frame
		void Update ()
		{
				// If mTimeLeft is larger than 0
				if (mTimeLeft > 0) {
						// Deduct the time since last frame
						mTimeLeft -= Time.deltaTime;
            
						// If the time left is still larger than 0, update the time left
						if (mTimeLeft >= 0) {
								if (mTimeLeft > 60) {
										// Above 60 s it shows whole minutes, rounded down, so 150
										// s shows 2 minute(s). From 60 s down it shows whole
										// seconds.
										mTimeText.text = "Server update in " + (int)(mTimeLeft / 60) + " minute(s)";
								} else {
										mTimeText.text = "Server update in " + (int)mTimeLeft + " seconds";
								}

						}
						// Else change the texts and turn off the display
						else {
								// Written once when time passes zero. mTimeLeft is then negative,
								// so later frames leave the text alone.
								mTimeText.text = "Server update NOW";
						}
				}
		}

		public void SetTimeLeft (float timeLeft)
		{
				mTimeLeft = timeLeft;
		}
}
