/*
 * Plays one playlist entry on a muted video backend to read its length. Scan stops any earlier
 * playback, resets the state and starts the file. Update then polls each frame until the backend
 * reports playing, writes GetLength() into the entry and stops; after timeOut seconds without
 * playback it writes -1 instead. finished starts true, so a new player counts as free.
 */
using UnityEngine;

public class ScannerPlayer : MonoBehaviour
{
    public VideoBackend player;

    public PlaylistEntry playlistEntry;
    public long length;
    private float timeOut = 10f;

    public bool finished;
    public float age;

    void Awake()
    {
        player = VideoBackendFactory.CreateBackend(transform);
        finished = true;
        player.SetVolume(0f);
    }

    void Update()
    {
        if (!finished)
        {
            age += Time.deltaTime;

            // Writing -1 keeps the entry at Length <= 0, so a later MetaDataScanner.Scan queues it
            // again.
            if (age > timeOut)
            {
                finished = true;
                length = -1;
                playlistEntry.Length = length;
                player.Stop();
            }
            else
            {
                if (player.IsPlaying())
                {
                    finished = true;
                    length = player.GetLength();
                    playlistEntry.Length = length;
                    player.Stop();
                }
            }
        }
    }

    public void TestScan()
    {
        Scan(playlistEntry);
    }

    public void Scan(PlaylistEntry entry, float timeout = 10f)
    {
        player.Stop();
        playlistEntry = entry;
        timeOut = timeout;
        finished = false;
        length = -1;
        age = 0;
        player.Play(entry.FilePath, 0);
    }
}
