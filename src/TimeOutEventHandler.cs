// Called by AlleTro.Timer.Timer when its time runs out.
public delegate void TimeOutEventHandler();
