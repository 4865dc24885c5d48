namespace GameSparks.Platforms
{
	public interface IControlledTimer : IGameSparksTimer
	{
		/// <summary>
		/// The function that does the update, 
		/// </summary>
		void Update(long ticks);
	}
}
