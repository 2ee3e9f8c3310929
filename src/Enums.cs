//enum para tags de enemigos
public enum TipoEnemigos
{
	Asteroide,
	Pelos,
	Nave,
	Ovni,
	otro2,
	otro3,
	otro4,
	otro5,
	Todos
}

//enum para tags de items que mejoran al jugador
public enum TipoItem
{
	Moneda,
	JetPacFuel,
	BombonaO2,
	GunBattery,
	BarrilFuel
}
