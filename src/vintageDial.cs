/*
 * Drives an analog-style level meter from an AudioSource. Every sampleSeconds it reads both output
 * channels and combines or doubles them according to meterChannel. getVolume turns their RMS into
 * a signed needle angle, stored in desiredAngle. Each frame, setNeedleAngle eases the needle
 * toward that angle, faster when rising. It also updates the peak LED material at most once every
 * ledOnSeconds.
 */
using UnityEngine;

public class vintageDial : MonoBehaviour
{
	
	
	public AudioSource audioSource;
	public channel     meterChannel;
	private float ledOnSeconds =0.1f;
	public Material materialLedOff;
	public Material materialLedOn;
	public GameObject needle;
	public GameObject peakLed;
	public bool showPeakLed = true;
	public float peakAngle =30;
	private float[] frames0 ;
	private float[] frames1 ;
	private int numSamples = 1024;
	private float ledTime;
	private float minDb = -10;
	private float maxDb = 18;
	private float totalAngle = 110;
	private float refValue = 0.1f;
	private float timeSample;
	private float sampleSeconds = 0.05f;
	public float upSpeed = 15;
	public float downSpeed = 9;

	private float desiredAngle;

	// Use this for initialization
	void Start () {

		frames0 = new float[numSamples];
		frames1 = new float[numSamples];
		timeSample = Time.time;
		ledTime = Time.time;
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// Keeps the LED renderer's visibility in step with showPeakLed, so the flag can be toggled
		// at runtime.
		if(showPeakLed && (peakLed.GetComponent<Renderer>().enabled == false)){
			peakLed.GetComponent<Renderer>().enabled = true;
		}
		if(!showPeakLed && (peakLed.GetComponent<Renderer>().enabled == true)){
			peakLed.GetComponent<Renderer>().enabled = false;
		}

		if((Time.time - timeSample ) > sampleSeconds ){

			// Channel index 0 is left and 1 is right; both arrays are allocated in Start, so Start
			// must run before these reads.
			audioSource.GetOutputData(frames0, 0); // fill array with samples
			audioSource.GetOutputData(frames1, 1); // fill array with samples


			if(meterChannel == channel.both){
				for (int i = 0; i < frames0.Length; i++) {
					frames0[i]+= frames1[i];
				}
				desiredAngle = getVolume(frames0); // get volume
			}else if(meterChannel == channel.left){
				for (int i = 0; i < frames0.Length; i++) {
					frames0[i]+= frames0[i];
				}
				desiredAngle = getVolume(frames0); // get volume
			}else{
				for (int i = 0; i < frames0.Length; i++) {
					frames1[i]+= frames1[i];
				}
				desiredAngle = getVolume(frames1);
			}
	
			timeSample =Time.time;
		}
		setNeedleAngle();

	}

	private void setNeedleAngle(){

		Debug.Log("Angle "+needle.transform.eulerAngles.z+ " Desired "+desiredAngle);
		// eulerAngles.z is reported in 0..360: turned to -180..180 to compare with the signed angles.
		float needleAngle = (needle.transform.eulerAngles.z + 180) % 360 - 180;

		if(showPeakLed && (Time.time - ledTime) > ledOnSeconds){

			if(needleAngle >peakAngle){
				peakLed.GetComponent<Renderer>().material = materialLedOn;
	
			}else{
				peakLed.GetComponent<Renderer>().material = materialLedOff;
			}


			ledTime=Time.time;
		}
		
		// Lerp with t = deltaTime*speed moves a fraction of the remaining rotation each frame, so
		// the needle slows as it nears the target; only z changes.
		Quaternion q = needle.transform.rotation;
		Quaternion q2 = Quaternion.Euler(needle.transform.eulerAngles.x,needle.transform.eulerAngles.y,desiredAngle);
		float speed = downSpeed;
		if(needleAngle < desiredAngle){
			speed = upSpeed;
		}
		needle.transform.rotation = Quaternion.Lerp(q,q2,Time.deltaTime*speed);

	}

	private float getVolume(float[] data){
		float a = 0;
		
		for (int i = 0; i < data.Length; i++) {
			a += data[i] * data[i] / 2;
		}

		// Silence gives an RMS of 0, so the log below is negative infinity and is clamped to
		// minDb.
		float rmsValue = Mathf.Sqrt( a / data.Length);
		
		// Convert to dB.
		float dbValue = 20.0f * Mathf.Log10(rmsValue / refValue );

		
		if (dbValue < minDb) dbValue = minDb; // Clamped
		if (dbValue > maxDb) dbValue = maxDb;   // Clamped
		
		dbValue -=minDb; // from 0 to 18+10 db
		
		// The 28 dB span maps onto 110 degrees, and subtracting 55 centers it: 0 dB (RMS equal to
		// refValue) gives 110*10/28 ≈ 39.3, returned as about -15.7.
		float rotationAngle = (totalAngle * dbValue ) / (maxDb-minDb);
		
		return (rotationAngle-55);
	}

	public enum channel{
		left=0,
		rigth,
		both
	}
}
