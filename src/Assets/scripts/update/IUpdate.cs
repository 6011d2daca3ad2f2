namespace update
{
  // something the UpdateManager calls once per frame until it says it is done
  public interface IUpdate
  {
    // returns true when finished
    bool Update();

    // called by the manager when it lets go of the updatable
    void Dispose();
  }
}
