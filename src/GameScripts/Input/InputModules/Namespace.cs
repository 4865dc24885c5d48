namespace Assets.GameScripts.Input { }
