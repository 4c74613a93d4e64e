/// <summary>
/// Loom_Tym 的另一个名字：RunAsync 和 QueueOnMainThread 就是 Loom_Tym 的同一个队列和线程池。
/// </summary>
public class Loom_Velririx : Loom_Tym
{
}
