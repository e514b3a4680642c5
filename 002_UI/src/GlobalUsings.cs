// BattleMatch3Help overrides BattleHandler's callbacks without importing M3.Animations, so this one name is
// visible in every file of the game.
global using ICompositeOfAnimations = M3.Animations.ICompositeOfAnimations;
