/// <summary>
/// The exhale phase: its messages are exhaleStepDidBegin, exhaleStepDidEnd and exhaleStepDidProgress.
/// </summary>
public class ExhaleActivity : BreathActivity {
  public ExhaleActivity(string n, float d, int r) : base("exhale", n, d, r) {}
}
