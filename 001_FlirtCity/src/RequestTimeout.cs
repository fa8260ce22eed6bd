/*
 * Derives a stall timeout from recent request durations: twice the mean of the last 13 times, plus
 * twice the longest time seen, plus 23 seconds.
 */
using UnityEngine;

public class RequestTimeout {
    private const float DEF_START_MEAN = 11;      // 11 sec (initial mean request time)
	private const float TIMEOUT_INC_COEF = 23;	   // additional time for timeout in sec

	private const float TIMEOUT_MULT_COEF = 2;
	private const float MAX_TIMEOUT_MULT_COEF = 2;

	private const int REQ_CALC_COUNT = 13;
    private float[] m_RequestTimes;

    // time in sec
    private float m_TimeoutValue;
	private float m_MaxRequestTime;

    public RequestTimeout() {
        m_RequestTimes = new float[REQ_CALC_COUNT];
        for (int i = 0; i < REQ_CALC_COUNT; ++i) {
            m_RequestTimes[i] = DEF_START_MEAN;
        }
        // With all 13 slots at 11 and no maximum yet, the first timeout is 11*2 + 0*2 + 23 = 45
        // seconds.
        updateTimeoutValue(DEF_START_MEAN);
    }


    public float timeoutValue {
        get { return m_TimeoutValue; }
    }


    // record new request
	public void OnRequestCompleted(float requestTime) {
		// The maximum never decreases, so one slow request raises every later timeout.
		m_MaxRequestTime = Mathf.Max(requestTime, m_MaxRequestTime);

        // mean of last requests
		float sum = 0;
        // Shifts the window by one slot, dropping the oldest time, and sums the 12 kept values
        // before the new one is added. After a 5 s request from the start state, sum = 12*11 + 5 =
        // 137 and mean ≈ 10.54. The timeout then becomes 21.08 + 10 + 23 ≈ 54.08.
        for (int i = REQ_CALC_COUNT - 1; i > 0; --i) {
			m_RequestTimes[i] = m_RequestTimes[i - 1];
			sum += m_RequestTimes[i];
        }
		m_RequestTimes[0] = requestTime;
		sum += requestTime;

		float requestTimeMean = sum / REQ_CALC_COUNT;

        updateTimeoutValue(requestTimeMean);
    }

    private void updateTimeoutValue(float meanValue) {
        m_TimeoutValue = meanValue * TIMEOUT_MULT_COEF + m_MaxRequestTime * MAX_TIMEOUT_MULT_COEF + TIMEOUT_INC_COEF;
    }
}
