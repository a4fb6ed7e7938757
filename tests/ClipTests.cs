/*
 * Runs the Clip program in-process through its entry point and checks two things: the exit code
 * and the clipboard's file drop list. Named files and the files inside a named folder go onto the
 * list with exit code 1; an empty folder, or no arguments at all, gives 0.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Both programs' tests change process-wide state (clipboard, environment), so they run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ClipTests
{
    static int Clip(params string[] args)
    {
        // Main's string[] is wrapped in an object[] as its single parameter. The cast needs Main
        // to return int.
        return (int)typeof(Clip.App).Assembly.EntryPoint.Invoke(null, new object[] { args });
    }

    [Fact]
    public void FilesAndFolderContentsGoOntoTheClipboard()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string folder = Directory.CreateDirectory(Path.Combine(dir, "folder")).FullName;
        File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
        // Makes the relative argument "a.txt" resolve inside the temporary folder.
        Directory.SetCurrentDirectory(dir);

        Assert.Equal(1, Clip("a.txt", folder));
        // Expected in argument order: the file first, then the folder's file. The empty "sub"
        // folder adds nothing.
        Assert.Equal(new[] { Directory.GetCurrentDirectory() + @"\a.txt", Path.Combine(folder, "b.txt") },
            Clipboard.GetFileDropList().Cast<string>());
    }

    [Fact]
    public void NothingFoundLeavesExitCodeZero()
    {
        string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        Assert.Equal(0, Clip(empty));
        Assert.Equal(0, Clip());
    }
}
