/*
 * Wraps a single SqlConnection to one SQL Server database. The constructor builds the connection
 * string once, using Windows authentication when no credentials are given and a SQL login
 * otherwise. Every Exec method first calls Open, which creates or reopens the connection as
 * needed, so callers never open it themselves. Close and Dispose close the connection, clear its
 * pool and drop it, after which the next Exec call starts a fresh connection. The static
 * KillSession works on its own connection and leaves this object's connection alone.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.DB
{
	/// <summary>
	/// Klasa wspomagająca połączenia z bazą danych.
	/// </summary>
	public class Database : IDisposable
	{
		/// <summary>
		/// Połączenie z bazą danych.
		/// </summary>
		public SqlConnection Connection
		{
			// Null until the first Open and again after Close; only Open and Close assign it.
			get;
			private set;
		}

		/// <summary>
		/// Ciąg tekstowy do połączenia z serwerem.
		/// </summary>
		public string ConnectionString { get; }

		/// <summary>
		/// Nazwa serwera.
		/// </summary>
		public string ServerName { get; }

		/// <summary>
		/// Nazwa bazy danych.
		/// </summary>
		public string DatabaseName { get; }

		/// <summary>
		/// Nazwa użytkownika.
		/// </summary>
		public string UserName { get; }

		/// <summary>
		/// Hasło użytkownika.
		/// </summary>
		public string UserPassword { get; }

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="serverName">Nazwa serwera.</param>
		/// <param name="databaseName">Nazwa bazy danych.</param>
		/// <param name="userName">Nazwa użytkownika.</param>
		/// <param name="userPassword">Hasło użytkownika.</param>
		public Database(string serverName, string databaseName, string userName = null, string userPassword = null)
		{
			ServerName = serverName;
			DatabaseName = databaseName;
			UserName = userName;
			UserPassword = userPassword;
			// The assembly name is sent as the application name, so sessions from this library can
			// be told apart on the server.
			SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder
			{
				ApplicationName = Assembly.GetExecutingAssembly().GetName().Name,
				DataSource = serverName,
				InitialCatalog = databaseName
			};
			// Windows authentication is chosen only when both name and password are null or empty;
			// for example, Database("srv", "db") yields Integrated Security=True, while a name
			// without a password becomes a SQL login with an empty password.
			if (string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(userPassword))
			{
				sqlConnectionStringBuilder.IntegratedSecurity = true;
			}
			else
			{
				sqlConnectionStringBuilder.UserID = userName;
				sqlConnectionStringBuilder.Password = userPassword;
			}
			// The string is fixed here, so later Open calls always reuse these settings.
			ConnectionString = sqlConnectionStringBuilder.ConnectionString;
		}

		/// <summary>
		/// Finalizer.
		/// </summary>
		~Database()
		{
			// The finalizer must not touch the managed connection, so Dispose(false) closes nothing.
			Dispose(false);
		}

		/// <summary>
		/// Zwalnia zasoby zajęte przez obiekt.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Dispose has already closed the connection, so the finalizer has nothing left to do
			// and is skipped.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Zwalnia zasoby zajęte przez obiekt. Przy zwalnianiu zasobów menadżera metoda wywołuje metodę <see cref="Close()"/>.
		/// </summary>
		/// <param name="disposing">W przypadku wartości true zasoby menadżera jak i zasoby natywne są zwalniane. W przypadku wartości false zwalniane są jedynie zasoby natywne.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing) Close();
		}

		/// <summary>
		/// Otwiera połączenie z bazą danych.
		/// </summary>
		public void Open()
		{
			// The first call creates the connection; later calls reuse it, reopening it only when
			// it is in the Closed state.
			if (Connection == null)
			{
				Connection = new SqlConnection(ConnectionString);
				Connection.Open();
			}
			else if (Connection.State == ConnectionState.Closed)
			{
				Connection.Open();
			}
		}

		/// <summary>
		/// Zamyka połączenie z bazą danych.
		/// </summary>
		public void Close()
		{
			if (Connection != null)
			{
				// Close is called only when the connection is not already closed, so Close can be
				// called repeatedly and a later call finds Connection null and does nothing.
				if (Connection.State != ConnectionState.Closed)
				{
					Connection.Close();
				}
				// Clearing the pool stops the next Open from getting the same pooled physical
				// connection, so the server session ID from GetSessionID may change after Close.
				SqlConnection.ClearPool(Connection);
				Connection.Dispose();
				// Setting the property to null lets the next Open build a new connection instead
				// of reusing a disposed object.
				Connection = null;
			}
		}

		/// <summary>
		/// Metoda pobiera identyfikator sesji (sesji połączenia z bazą danych) . <br/>
		/// <b>UWAGA!</b> Połączenie z bazą danych musi zostać wprzód nawiązane, aby można wykonać tą metodę. <br/>
		/// W przypadku stwierdzenia konieczności zakończenia połączenia użyj metody <see cref="KillSession(string,int)"/>.
		/// </summary>
		/// <returns>Identyfikator sesji wykonywanego połączenia z bazą danych.</returns>
		public int GetSessionID() => ExecScalar<int>("Select @@SPID");

		/// <summary>
		/// Zamyka sesję połączenia (zabija sesję) z bazą danych.
		/// </summary>
		/// <param name="connectionString">Ciąg tekstowy połączenia z bazą danych.</param>
		/// <param name="sessionID">Identyfikator sesji (sesji połączenia z bazą danych), która zostanie przerwana.</param>
		public static void KillSession(string connectionString, int sessionID)
		{
			// KillSession opens its own connection from the given string, so it can end a session
			// held by another Database instance, such as one found through that instance's
			// GetSessionID.
			using (SqlConnection sqlConnection = new SqlConnection(connectionString))
			using (SqlCommand sqlCommand = new SqlCommand("Kill " + sessionID.ToString(CultureInfo.InvariantCulture), sqlConnection))
			{
				sqlConnection.Open();
				sqlCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Wykonuje polecenie/procedurę przechowywaną.
		/// </summary>
		/// <param name="procedureName">Nazwa procedury przechowywanej.</param>
		/// <param name="parameters">Parametry procedury.</param>
		/// <returns>Liczba wierszy, których dotyczyło wykonane polecenie.</returns>
		public int ExecProcNonQuery(string procedureName, params SqlParameter[] parameters)
		{
			// The connection stays open after the command runs, and the same Connection is shared
			// by all Exec methods.
			Open();
			using (SqlCommand sqlCommand = new SqlCommand(procedureName, Connection) { CommandType = CommandType.StoredProcedure })
			{
				if (parameters.Any()) sqlCommand.Parameters.AddRange(parameters);
				return sqlCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Wykonuje polecenie/procedurę przechowywaną.
		/// </summary>
		/// <param name="procedureName">Nazwa procedury przechowywanej.</param>
		/// <param name="parameters">Parametry procedury.</param>
		/// <returns><see cref="SqlDataReader"/></returns>
		public SqlDataReader ExecProcQuery(string procedureName, params SqlParameter[] parameters)
		{
			Open();
			using (SqlCommand sqlCommand = new SqlCommand(procedureName, Connection) { CommandType = CommandType.StoredProcedure })
			{
				if (parameters.Any()) sqlCommand.Parameters.AddRange(parameters);
				// The reader keeps using the shared connection after the command is disposed, so
				// the caller must dispose the reader before running another command on this
				// instance.
				return sqlCommand.ExecuteReader();
			}
		}

		/// <summary>
		/// Wykonuje polecenie SQL.
		/// </summary>
		/// <param name="commandText">Tekst polecenia.</param>
		/// <param name="parameters">Parametry polecenia.</param>
		/// <returns>Liczba wierszy, których dotyczyło wykonane polecenie.</returns>
		public int ExecCmdNonQuery(string commandText, params SqlParameter[] parameters)
		{
			Open();
			using (SqlCommand sqlCommand = new SqlCommand(commandText, Connection) { CommandType = CommandType.Text })
			{
				if (parameters.Any()) sqlCommand.Parameters.AddRange(parameters);
				return sqlCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Wykonuje polecenie SQL.
		/// </summary>
		/// <param name="commandText">Tekst polecenia.</param>
		/// <param name="parameters">Parametry polecenia.</param>
		/// <returns><see cref="SqlDataReader"/></returns>
		public SqlDataReader ExecCmdQuery(string commandText, params SqlParameter[] parameters)
		{
			Open();
			using (SqlCommand sqlCommand = new SqlCommand(commandText, Connection) { CommandType = CommandType.Text })
			{
				if (parameters.Any()) sqlCommand.Parameters.AddRange(parameters);
				// As with ExecProcQuery, the open reader holds the shared connection until the
				// caller disposes it.
				return sqlCommand.ExecuteReader();
			}
		}

		/// <summary>
		/// Wykonuje polecenie SQL.
		/// </summary>
		/// <param name="commandText">Tekst polecenia.</param>
		/// <param name="parameters">Parametry polecenia.</param>
		/// <returns><see cref="DataTable"/></returns>
		public DataTable ExecCmdDataTable(string commandText, params SqlParameter[] parameters)
		{
			Open();
			using (SqlCommand sqlCommand = new SqlCommand(commandText, Connection) { CommandType = CommandType.Text })
			using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
			using (DataSet dataSet = new DataSet())
			{
				if (parameters.Any()) sqlCommand.Parameters.AddRange(parameters);
				// Fill loads every result set, but only the first is returned; a command that
				// returns no result set leaves Tables empty, and indexing it throws.
				sqlDataAdapter.Fill(dataSet);
				return dataSet.Tables[0];
			}
		}

		/// <summary>
		/// Wykonuje polecenie SQL.
		/// </summary>
		/// <typeparam name="T">Typ wartości zwracanej.</typeparam>
		/// <param name="commandText">Tekst polecenia.</param>
		/// <param name="parameters">Parametry polecenia.</param>
		/// <returns>Wartość pierwszej kolumny z pierwszego wiersza wyniku zapytania.</returns>
		public T ExecScalar<T>(string commandText, params SqlParameter[] parameters)
		{
			Open();
			using (SqlCommand sqlCommand = new SqlCommand(commandText, Connection) { CommandType = CommandType.Text })
			{
				if (parameters.Any()) sqlCommand.Parameters.AddRange(parameters);
				// The first column of the first row is converted with invariant culture to T, or to the
				// underlying type of a nullable T; DBNull gives the default of T. If no row comes back
				// and T is a value type such as int, the conversion throws InvalidCastException.
				object wartosc = sqlCommand.ExecuteScalar();
				return Convert.IsDBNull(wartosc) ? default : (T)Convert.ChangeType(wartosc, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
			}
		}
	}
}
