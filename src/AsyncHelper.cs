using System.Collections.Generic;
using System.Threading.Tasks;

public static class AsyncHelper {
    /// <summary>
    /// True as soon as any task gives true, false once all have given false. Finished tasks are
    /// taken out of the list it is given.
    /// </summary>
    public static async Task<bool> AnyTaskTrueNonAlloc(List<Task<bool>> tasks) {
        while (tasks.Count > 0) {
            Task<bool> finished = await Task.WhenAny(tasks);
            if (await finished) {
                return true;
            }
            tasks.Remove(finished);
        }
        return false;
    }
}
