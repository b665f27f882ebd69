using UnityEngine;

public class GetAudioData : MonoBehaviour {

	public int qSamples = 1024; // array size
	public float refValue = 0.1f; // rms value for 0 db
	public float threshold = 0.02f; // minium amp value to count
	public float rmsValue; // sound level - rms
	public float dbValue; // sound level - db
	public float pitchValue; // sound pitch
	
	private float[] samples; // audio samples
	private float[] spectrum; // audio spectrum
	private float fSample;
	
	// Use this for initialization
	void Start () {
		// Unity's GetSpectrumData needs a power-of-two length between 64 and 8192, so qSamples
		// must be one.
		samples = new float[qSamples];
		spectrum = new float[qSamples];
		fSample = AudioSettings.outputSampleRate;
	}
	
	// Update is called once per frame
	void Update () {
		AnalyzeSound();
	}
	
	void AnalyzeSound() {
		audio.GetOutputData(samples, 0);
		int i;
		float sum = 0;
		for (i=0; i<qSamples; i++) {
			sum += samples[i]*samples[i]; // sum squared sampled
		}
		// The level is also published to gShort.RMS, where GlowPointAnimator reads it.
		rmsValue = gShort.RMS = Mathf.Sqrt(sum/qSamples);
		// An rms of 0.1 gives 0 dB and 0.01 gives -20 dB. Silence gives log of 0, which is clamped
		// to -160.
		dbValue = 20*Mathf.Log10(rmsValue/refValue); // calculate dB
		if (dbValue < -160) {
			dbValue = -160;
		}
		
		audio.GetSpectrumData(spectrum,0,FFTWindow.BlackmanHarris);
		
		float maxV = 0;
		int maxN = 0;
		for (i=0; i<qSamples; i++) { // find max
			if (spectrum[i] > maxV && spectrum[i] > threshold) {
				maxV = spectrum[i];
				maxN = i; // maxN is the index of max
			}
		
		}
		
		float freqN = maxN;
		// Peak refinement needs both neighbours, so it is skipped at the ends. If no bin exceeds
		// threshold, maxN stays 0 and pitch is 0.
		if (maxN > 0 && maxN < qSamples-1) {
			float dL = spectrum[maxN-1] / spectrum[maxN];
			float dR = spectrum[maxN+1] / spectrum[maxN];
			freqN += 0.5f * (dR*dR - dL*dL);
		}
		// Each bin spans (sampleRate/2)/qSamples Hz. At 48000 Hz with 1024 bins, bin 10 is about
		// 234 Hz.
		pitchValue = freqN*(fSample/2)/qSamples;
	
	}
	
}
