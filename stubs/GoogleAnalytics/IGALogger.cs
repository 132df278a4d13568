// Stand-in for the Google Analytics plug-in's IGALogger: the logger interface its requests report to.
public interface IGALogger {
	void log(string data);
	void logStartRequest(string url);
	void logSuccessfulRequest(string url);
	void logFailedRequest(string url, string error);
}
