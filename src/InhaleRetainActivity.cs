/// <summary>
/// The inhale retain phase: its messages are inhaleRetainStepDidBegin, inhaleRetainStepDidEnd and inhaleRetainStepDidProgress.
/// </summary>
public class InhaleRetainActivity : BreathActivity {
  public InhaleRetainActivity(string n, float d, int r) : base("inhaleRetain", n, d, r) {}
}
